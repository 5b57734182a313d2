/*
 * Plain request object carrying one settable string, the view model name.
 */
using System;

namespace FenveRia.ViewModels
{
    public class ViewModelRequest
    {
        public String ViewModelName { get; set; }
    }
}
