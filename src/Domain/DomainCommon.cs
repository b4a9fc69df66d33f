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
            var versionAttribute = assembly1.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            if (versionAttribute == null)
            {
                return "";
            }
            string version = versionAttribute.InformationalVersion;
            int plusIndex = version.IndexOf('+');
            if (plusIndex != -1)
            {
                return version.Substring(0, plusIndex);
            }
            return version;
        }

    }
}
