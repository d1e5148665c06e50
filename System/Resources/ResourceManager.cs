/*
 * Internal ResourceManager in the System.Resources namespace, built on ThemeResourceManager. It
 * adds no members; each of its three constructors passes its arguments straight to the matching
 * base constructor.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Reflection.Emit;

using Elegant.Ui.Common.Theme.System;

namespace System.Resources
{
	internal sealed class ResourceManager : ThemeResourceManager
	{
		public ResourceManager(string baseName, Assembly assembly)
			: base(baseName, assembly)
		{ }

		public ResourceManager(string baseName, Assembly assembly, Type usingResourceSet)
			: base(baseName, assembly, usingResourceSet)
		{ }

		public ResourceManager(Type resourceSource)
			: base(resourceSource)
		{ }
	}
}
