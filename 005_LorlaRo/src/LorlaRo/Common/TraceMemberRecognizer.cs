/*
 * Returns the calling method's name, the calling script file, or its line. Caller info attributes
 * fill the optional parameters at each call site, so callers pass nothing; an argument passed
 * explicitly replaces the caller's value.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace LorlaRo.Common
{
    public static class TraceMemberRecognizer
    {
        public static string GetCallerMethodName([CallerMemberName] string memberName = "")
        {
            return memberName;
        }

        public static string GetCallerScriptName([CallerFilePath] string sourceFilePath = "")
        {
            return Path.GetFileName(sourceFilePath);
        }

        public static string GetCallerScriptNameWithoutExtension([CallerFilePath] string sourceFilePath = "")
        {
            return Path.GetFileNameWithoutExtension(sourceFilePath);
        }

        public static string GetCallerScriptAndMethodName(
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "")
        {
            // E.g. a call from Update in Assets/Player.cs gives Player.Update.
            return Path.GetFileNameWithoutExtension(sourceFilePath) + "." + memberName;
        }

        public static string GetCallerAllInfo(
            bool prettyPrint,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0
            )
        {
            string scriptName = Path.GetFileName(sourceFilePath);
            string toReturn;
            if (prettyPrint)
                toReturn = "Method: " + memberName + " - Script: " + scriptName + " - Line: " + sourceLineNumber;
            else
                toReturn = memberName + " " + scriptName + " " + sourceLineNumber;

            return toReturn;
        }
    }
}
