using System;
using MVVMFramework;

namespace FenveRia.ViewModels.Helpers
{
	/// <summary>
	/// Replace object delegate.
	/// </summary>
	/// <param name="sender">Who sent the message.</param>
	/// <param name="e">Object replace event.</param>
	public delegate void ReplaceObjectEventHandler(object sender, ObjectEventArgs e);
}
