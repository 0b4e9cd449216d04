using System.Collections;

namespace Tallelio.Alex
{
	/// <summary>
	/// Flat name/value map of the program's options, stored in the alex_option table.
	/// </summary>
	public class AlOptions {
		Hashtable _options = new Hashtable();

		public ICollection OptionKeys {
			get { return _options.Keys; }
		}

		public string GetOptionValue(string name) {
			return (string)_options[name];
		}

		public string GetOptionValue(string name, string defaultValue) {
			string value = GetOptionValue(name);
			return value == null ? defaultValue : value;
		}

		public void SetOption(string name, string value) {
			_options[name] = value;
		}

		public void Clear() {
			_options.Clear();
		}
	}
}
