/*
 * Looks up a type by full name in every loaded assembly, creates it as a command and runs it,
 * then, if a method name is given, calls that public method with the given arguments on the same
 * command object.
 */
using System;
using System.Linq;
using ICSharpCode.Core;
using TelsaFen.Common;

namespace SolteVan.Helper
{
    /// <summary>
    /// 跳转到其他模块的界面：运行类全名所指的菜单命令（打开其界面），再调用它的方法
    /// </summary>
    public static class UINavigater
    {
        public static void NavigateTo(string classFullName, string methodName, params object[] args)
        {
            // Assembly.GetType returns null for a name the assembly lacks, so the first assembly
            // that defines the name wins.
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(classFullName))
                .FirstOrDefault(item => item != null);
            if (type == null)
            {
                LogHelper.Warn(typeof(UINavigater), "NavigateTo: type not found, " + classFullName);
                return;
            }
            ICommand command = (ICommand)Activator.CreateInstance(type);
            command.Run();
            if (!string.IsNullOrEmpty(methodName))
            {
                // The method is invoked after Run, so it acts on the interface that Run opened.
                type.GetMethod(methodName).Invoke(command, args);
            }
        }
    }
}
