// Stand-in for Microsoft.AppCenter.Crashes: nothing is sent anywhere; a tracked error (and its
// properties) is written to standard error.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"[crash] {exception}");
            foreach (var property in properties ?? new Dictionary<string, string>())
            {
                Console.Error.WriteLine($"[crash]   {property.Key}: {property.Value}");
            }
        }
    }
}
