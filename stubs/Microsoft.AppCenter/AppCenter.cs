// Stand-in for Microsoft.AppCenter.AppCenter: the install id is a Guid made on first use and kept
// in the user's data folder (NorleTro/appcenter-install-id), as an installed app keeps it.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly object Lock = new object();

        public static Task<Guid?> GetInstallIdAsync()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "NorleTro");
            var file = Path.Combine(folder, "appcenter-install-id");
            lock (Lock)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(file, Guid.NewGuid().ToString());
                }
                return Task.FromResult<Guid?>(Guid.Parse(File.ReadAllText(file)));
            }
        }
    }
}
