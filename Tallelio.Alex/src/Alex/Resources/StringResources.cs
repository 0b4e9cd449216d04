using System;
using System.Reflection;
using System.Resources;

namespace Tallelio.Alex.Resources
{
	/// <summary>
	/// One string table (an embedded .resx) per owner; a missing table or key yields the key itself.
	/// </summary>
	public class StringResources
	{
		private ResourceManager _manager;

		public StringResources(string baseName, Assembly asm)
		{
			_manager = new ResourceManager(baseName, asm);
		}

		public string GetString(string id)
		{
			string s = null;
			try{
				s = _manager.GetString(id);
			}
			catch(MissingManifestResourceException){}
			return s==null ? id : s;
		}

		public string GetString(string id, params object[] args)
		{
			return String.Format(GetString(id), args);
		}
	}
}
