// Stand-in for the resource service of the product family's common library. A resource set is a
// folder "Resources/<set>" beside the program; a resource is a file in it, found by its name.
using System;
using System.Collections.Generic;
using System.IO;

namespace Evvonex.Common
{
	public class ResourceService
	{
		public string Name { get; }
		public string Folder { get; }

		public ResourceService(string name)
		{
			Name = name;
			Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", name);
		}

		public string GetResourcePath(string resourceName) => Path.Combine(Folder, resourceName);

		/// <summary>The resource's text, or null when the set holds no such resource.</summary>
		public TextReader GetTextReaderResourceByName(string resourceName)
		{
			string path = GetResourcePath(resourceName);
			return File.Exists(path) ? new StreamReader(path) : null;
		}
	}

	public static class CommonContext
	{
		private static readonly Dictionary<string, ResourceService> _resourceServices = new Dictionary<string, ResourceService>();

		/// <summary>Creates the resource service of a set and registers it under the set's name.</summary>
		public static ResourceService CreateResourceService(string name)
		{
			var service = new ResourceService(name);
			lock (_resourceServices) _resourceServices[name] = service;
			return service;
		}

		public static ResourceService GetResourceService(string name)
		{
			lock (_resourceServices) return _resourceServices.TryGetValue(name, out var service) ? service : null;
		}
	}
}
