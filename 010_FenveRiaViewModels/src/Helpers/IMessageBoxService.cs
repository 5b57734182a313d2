using System.Windows;

namespace FenveRia.ViewModels.Helpers
{
	/// <summary>
	/// A message protocol channel.
	/// </summary>
	public interface IMessageBoxService
	{
		/// <summary>
		/// Shows the message.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="caption">The caption.</param>
		/// <param name="messageButtons">The message buttons.</param>
		/// <returns></returns>
		MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton messageButtons);
	}
}
