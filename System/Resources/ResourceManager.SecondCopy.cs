/*
 * Declares an internal ResourceManager inside the System.Resources namespace that derives from
 * ThemeResourceManager and only forwards its three constructors to the base. Because a type in the
 * source being compiled takes precedence over an imported type with the same full name, code in
 * this assembly that names System.Resources.ResourceManager binds to this class.
 */
using System;
using Elegant.Ui.Common.Theme.System;
using System.Reflection;

namespace System.Resources
{
    internal sealed class ResourceManager : ThemeResourceManager
    {
        public ResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        public ResourceManager(string baseName, Assembly assembly, Type usingResourceSet)
            : base(baseName, assembly, usingResourceSet)
        {
        }

        public ResourceManager(Type resourceSource)
            : base(resourceSource)
        {
        }
    }
}
