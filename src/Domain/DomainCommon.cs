/*
 * Reads an assembly's informational version and drops any build metadata after '+', so 1.2.3+abc
 * shows as 1.2.3. An assembly without the attribute gives an empty string.
 */
using System.Reflection;

namespace Namespace1.Domain
{
    public class DomainCommon
    {
        /// <summary>
        /// バージョンを取得（SHAがあったら切りとる）
        /// </summary>
        public static string GetProductVersion(Assembly assembly1)
        {
            var ver = assembly1.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            if (ver == null)
            {
                return "";
            }
            string ver2 = ver.InformationalVersion;
            int plusIndex = ver2.IndexOf('+');
            if (plusIndex != -1)
            {
                return ver2.Substring(0, plusIndex);
            }
            return ver.InformationalVersion;
        }

    }
}
