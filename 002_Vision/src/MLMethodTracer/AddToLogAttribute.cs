/*
 * Method decorator attribute for MethodDecorator.Fody that writes "Enter" and "Exit" lines to the
 * framework Logger around a decorated member and logs any exception it raises. Init runs first and
 * records the method and its names, then OnEntry, OnExit or OnException fire.
 */
global using MLMethodTracer;
using System.Diagnostics;
using System.Reflection;
using MethodDecorator.Fody.Interfaces;
using MLFrameWork;

namespace MLMethodTracer;

[System.AttributeUsage(
    System.AttributeTargets.Constructor |
    System.AttributeTargets.Method |
    System.AttributeTargets.Assembly |
    System.AttributeTargets.Module
)]
public class AddToLogAttribute : System.Attribute, IMethodDecorator
{
    private MethodBase _method;

    public AddToLogAttribute()
    {
    }

    public void Init(object instance, MethodBase method, object[] args)
    {
        // Stores the intercepted method and its declaring type's full name, which is null when the
        // type is null.
        _method = method;
        className = method.DeclaringType?.FullName;
        methodName = method.Name;
    }

    public void OnEntry()
    {
        Logger.Info("Enter " + GetCallingClassName());
    }

    public void OnExit()
    {
        Logger.Info("Exit " + GetCallingClassName());
    }

    public void OnException(System.Exception exception)
    {
        Logger.Exception(exception);
    }

    private string GetCallingClassName()
    {
        StackFrame[] stackFrames = new StackTrace().GetFrames();
        // Frame 0 is this helper and frame 1 is OnEntry or OnExit, so frame 2 is their caller;
        // with fewer frames the name is "Unknown".
        if (stackFrames.Length >= 3)
        {
            var method = stackFrames[2].GetMethod();
            var type = method.DeclaringType;
            if (type != null)
            {
                string typeName = type.Name;
                string nameSpace = type.Namespace;
                var funcName = method.Name;
                // Builds a name such as "Vision::BooleanToState::Convert".
                return nameSpace + "::" + typeName + "::" + funcName;
            }
        }

        return "Unknown";
    }
    private string className = "";
    private string methodName = "";
}
