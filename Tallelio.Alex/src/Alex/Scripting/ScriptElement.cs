using System.Collections;
using System.Text.RegularExpressions;

namespace Tallelio.Alex.Scripting
{
	public abstract class ScriptElement
	{
		public abstract string Format(ArgumentResolver resolver);
	}

	/// <summary>Literal command text.</summary>
	public class ScriptToken : ScriptElement
	{
		private string _image;

		public ScriptToken(string image) {
			_image = image;
		}
		public string Image {
			get {return _image;}
		}
		public override string Format(ArgumentResolver resolver) {
			return _image;
		}
	}

	/// <summary>A named value the resolver supplies when the command is sent.</summary>
	public class ScriptArgument : ScriptElement
	{
		private string _name;

		public ScriptArgument(string name) {
			_name = name;
		}
		public string Name {
			get {return _name;}
		}
		public override string Format(ArgumentResolver resolver) {
			return resolver.Resolve(this);
		}
	}

	/// <summary>Parameters (strings) with their values (ScriptElements), in the order added.</summary>
	public abstract class ScriptAttribute
	{
		protected IList _params = new ArrayList();
		protected IList _values = new ArrayList();

		public ScriptAttribute AddParam(string param, ScriptElement value) {
			_params.Add(param);
			_values.Add(value);
			return this;
		}

		/// <summary>Resets the attribute before each run of the script.</summary>
		public virtual void Initialize() {
		}
	}

	public class ScriptMachine
	{
		/// <summary>Finished, Error and Aborted are the codes ScriptExecutor posts.</summary>
		public enum State {Ready=0, Running=1, Finished=2, Error=3, Aborted=4}
	}

	public abstract class DataPicker
	{
		public delegate void DataPickHandler(string value);
		public abstract void Execute(string line);
	}

	/// <summary>
	/// On every line where the pattern matches (anywhere, case-sensitive) the handler gets the
	/// trimmed first captured group, or without a group the text after the prefix.
	/// </summary>
	public class SingleLineDataPicker : DataPicker
	{
		private Regex _regex;
		private string _prefix;
		private DataPickHandler _handler;

		public SingleLineDataPicker(string pattern, string prefix, DataPickHandler handler) {
			_regex = new Regex(pattern);
			_prefix = prefix;
			_handler = handler;
		}

		public override void Execute(string line) {
			Match m = _regex.Match(line);
			if(!m.Success) return;
			int i = line.IndexOf(_prefix);
			string value = m.Groups.Count>1 ? m.Groups[1].Value : line.Substring(System.Math.Min(line.Length, (i<0 ? m.Index : i)+_prefix.Length));
			_handler(value.Trim());
		}
	}
}
