/*
 * Implements the framework's message box service by passing text, caption and buttons to the WPF
 * MessageBox and returning the user's choice.
 */
using System.Windows;
using MVVMFramework.Interfaces;

namespace FenveRia.ViewModels.Helpers
{
    public class MessageBoxService:IMessageBoxService
    {
        public MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton messageButtons)
        {
            return MessageBox.Show(text,caption,messageButtons);
        }
    }
}
