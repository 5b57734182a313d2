using System;

namespace MVVMFramework
{
    /// <summary>
    /// Marks a method that receives a mediator message. ParameterType names the type of the
    /// object sent with the message.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class MediatorMessageSinkAttribute : Attribute
    {
        public MediatorMessageSinkAttribute(string message)
        {
            this.Message = message;
        }

        public string Message { get; private set; }

        public Type ParameterType { get; set; }
    }
}
