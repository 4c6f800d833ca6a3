// Stand-in for the interface of the MethodDecorator.Fody package (not served): the one interface
// that AddToLogAttribute implements. Nothing weaves it; the program calls the attribute by hand.
using System;
using System.Reflection;

namespace MethodDecorator.Fody.Interfaces
{
    public interface IMethodDecorator
    {
        void Init(object instance, MethodBase method, object[] args);
        void OnEntry();
        void OnExit();
        void OnException(Exception exception);
    }
}
