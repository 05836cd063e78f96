// Stand-in for Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Storage).
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer
    {
        // The folder of the running program.
        public static string TitleLocation { get { return AppDomain.CurrentDomain.BaseDirectory; } }
    }
}
