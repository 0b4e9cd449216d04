/*
 * Runs a script of commands against a terminal connection. Each command's elements are formatted
 * through an ArgumentResolver into text, and its attributes can take over the interaction.
 * ScriptEngine registers on the connection and advances only from OnUpdate callbacks. It first
 * confirms a shell prompt by seeing the prompt regex match on two distinct lines. Then, for each
 * command, it types the text, waits for the echo, sends a newline and treats the next prompt line
 * as completion. Lines between the command's starting line and that prompt go to a per-command
 * CommandOutput, and the host is told of progress, completion, abort or error.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace Tallelio.Alex.Scripting
{
	/// <summary>
	/// One script line: its elements become the text typed into the terminal, and its attributes
	/// change how the engine handles that exchange.
	/// </summary>
	public class ScriptCommand {
	
		/// <summary>
		/// -1 when the command was built without a source line number.
		/// </summary>
		int _lineNumber;
		/// <summary>
		/// Both lists are created only on first add, so the count and get accessors treat null as
		/// empty, while Elements and Attributes return null in that case.
		/// </summary>
		ArrayList _attributes;
		ArrayList _elements;
		CommandOutput.GenerationDelegate _outputDelegate;

		public ScriptCommand() {
			_lineNumber = -1;
		}

		public ScriptCommand(int line) {
			_lineNumber = line;
		}

		public int LineNumber {
			get {return _lineNumber;}
		}

		/// <summary>
		/// Null means the engine gives this command a DefaultCommandOutput.
		/// </summary>
		public CommandOutput.GenerationDelegate OutputGenerator {
			get {return _outputDelegate;}
			set {_outputDelegate = value;}
		}

		/// <summary>
		/// Joins each element's formatted text with a single space; elements formatting to "ls" and
		/// "-l" give "ls -l", which is both what the engine sends and what it later searches for in
		/// the echoed line.
		/// </summary>
		public string Format(ArgumentResolver resolver) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach(ScriptElement elem in _elements) {
				if(builder.Length>0) builder.Append(' ');
				builder.Append(elem.Format(resolver));
			}
			return builder.ToString();
		}
		/// <summary>
		/// Returns the first attribute in insertion order whose type is at or derives from it, so
		/// asking for ChangePromptAttribute also finds a CustomPromptAttribute.
		/// </summary>
		public ScriptAttribute FindAttribute(Type at) {
			if(_attributes==null) return null;
			foreach(ScriptAttribute attr in _attributes) {
				if(attr.GetType()==at || attr.GetType().IsSubclassOf(at))
					return attr;
			}
			return null;
		}

		/// <summary>
		/// Returns this so additions can be chained.
		/// </summary>
		public ScriptCommand AddAttribute(ScriptAttribute attr) {
			if(_attributes==null) _attributes = new ArrayList();
			_attributes.Add(attr);
			return this;
		}

		public void ClearAttributes() {
			if(_attributes!=null) _attributes.Clear();
		}

		public ScriptCommand AddElement(ScriptElement elem) {
			if(_elements==null) _elements = new ArrayList();
			_elements.Add(elem);
			return this;
		}
	
		public int ElementCount {
			get { return _elements!=null ? _elements.Count : 0;	}
		}

		/// <summary>
		/// Once the list exists, an out-of-range index throws from the ArrayList indexer.
		/// </summary>
		public ScriptElement GetElement(int index) {
			return _elements!=null ? (ScriptElement)_elements[index] : null;
		}

		public IEnumerable Elements {
			get {return _elements;}
		}

		public int AttributeCount {
			get { return _attributes!=null ? _attributes.Count : 0;	}
		}
	
		public ScriptAttribute GetAttribute(int index) {
			return _attributes!=null ? (ScriptAttribute)_attributes[index] : null;
		}

		public IEnumerable Attributes {
			get {return _attributes;}
		}
	
		//extract core of line, that represents this command
		public string Dump() {
			// Requires at least one element, the first being a ScriptToken; otherwise the index or
			// cast throws.
			return ((ScriptToken)_elements[0]).Image;
		}

	}

	//////////////////////////////////////////////////////////////////////
	public class AlexScript : IEnumerable {
		/// <summary>
		/// Commands in execution order; the engine enumerates this list once per run.
		/// </summary>
		ArrayList _body;

		public AlexScript() {
			_body = new ArrayList();
		}

		public AlexScript AddCommand(ScriptCommand cmd) {
			_body.Add(cmd);
			return this;
		}

		public IEnumerator GetEnumerator() {
			return _body.GetEnumerator();
		}

		/// <summary>
		/// Gathers each distinct argument name in first-appearance order, so commands using
		/// arguments a, b and then b, c yield a, b, c.
		/// </summary>
		public ArrayList CollectArgNames() {
			ArrayList list = new ArrayList();
			foreach(ScriptCommand cmd in _body) {
				foreach(ScriptElement elem in cmd.Elements) {
					ScriptArgument arg = elem as ScriptArgument;
					if(arg!=null && !list.Contains(arg.Name))
						list.Add(arg.Name);
				}
			}
			return list;
		}
	
	}

	//////////////////////////////////////////////////////////////////////
	public abstract class ArgumentResolver {
		/// <summary>
		/// Supplies the text that a ScriptArgument is formatted to.
		/// </summary>
		public abstract string Resolve(ScriptArgument arg);
	}

	public class SimpleArgumentResolver : ArgumentResolver {
		Hashtable _data;

		public SimpleArgumentResolver() {
			_data = new Hashtable();
		}

		public void Add(string name, string value) {
			// Adding an existing name replaces its value.
			_data[name] = value;
		}

		public override string Resolve(ScriptArgument arg) {
			// An unknown name yields null, since the Hashtable indexer returns null for a missing
			// key.
			return (string)_data[arg.Name];
		}
	}

	/// <summary>
	/// Waits for a line starting with a given prompt text, answers it with a formatted value after
	/// an optional delay, then makes the engine re-detect the shell prompt.
	/// </summary>
	public class CustomPromptAttribute : ChangePromptAttribute {
	
		int _delayTime;
		public CustomPromptAttribute() {
			_delayTime = 0;
		}

		public override CommandState Process(ScriptEngine engine, Tallelio.Alex.Connection.AlConnection con, ArgumentResolver resolver) {
			// The engine calls this on each update while the attribute's State is not Succeeded,
			// reading the last non-blank line each time.
			string s = ScriptEngineUtil.GLineToString(ScriptEngineUtil.ObtainLastLine(con));
			string expected = GetPrompt();
			//this match is not accurate and may induce error
			if(s.Trim().StartsWith(expected)) {
				// The reply is written only from Confirming; from any other state a prompt match
				// just marks success without sending anything.
				if(_state==CommandState.Confirming) {
					if(_delayTime>0) {
						// The delay is in milliseconds, as Thread.Sleep takes it.
						System.Threading.Thread.Sleep(_delayTime);
					}
					ScriptEngineUtil.WriteLine(con, GetInput(resolver));
				}
				// Resetting to Unknown makes the engine search for the shell prompt again, which
				// also clears the Locked state set while this attribute ran.
				engine.DiscardPrompt();
				_state = CommandState.Succeeded;
			}
			return _state;
		}
	
		public string GetPrompt() {
			// Prompt text is the first parameter and the reply the first value, both held by the
			// base class.
			return (string)_params[0];
		}

		public string GetInput(ArgumentResolver resolver) {
			return ((ScriptElement)_values[0]).Format(resolver);
		}

		public void SetDelayTime(int delayTime) {
			_delayTime = delayTime;
		}
	}

	/// <summary>
	/// Per-run record of one command: the text sent, its output sink, its state, and the ID of the
	/// last non-blank line before sending, which marks where its output begins.
	/// </summary>
	public class ScriptCommandResult {
		protected ScriptCommand _command;
		protected int _firstLineID;
		protected string _rawInput;
		protected CommandState _state;
		protected CommandOutput _output;

		public ScriptCommandResult(ScriptCommand cmd, string rawinput, CommandOutput output, int firstLineID) {
			_command = cmd;
			_rawInput = rawinput;
			_output = output;
			_firstLineID = firstLineID;
		}

		public ScriptCommand Command {
			get {return _command;}
		}

		public string RawInput {
			get {return _rawInput;}
		}
	
		public CommandState State {
			get {return _state;}
			set {_state=value;}
		}

		public CommandOutput Output {
			get {return _output;}
		}

		internal int FirstLineID {
			get {return _firstLineID;}
		}

	}

	public abstract class CommandOutput {
		/// <summary>
		/// Called once when a command starts, so each run of a command gets a fresh collector.
		/// </summary>
		public delegate CommandOutput GenerationDelegate(ScriptCommand cmd);
		public abstract void Append(Tallelio.Guevara.Text.GLine line);
	}

	/** default command ouput */
	public class DefaultCommandOutput : CommandOutput {
		ArrayList _data;
		public DefaultCommandOutput() {
			_data = new ArrayList();
		}

		public override void Append(Tallelio.Guevara.Text.GLine line) {
			// Keeps only the trimmed visible characters of the line.
			String s = new string(line.Text, 0, line.CharLength).Trim();
			_data.Add(s);
		}
		public string[] Result {
			get {
				// Builds a new array on every read.
				return (string[])_data.ToArray(typeof(string));
			}
		}

	}

	public class RawCommandOutput : CommandOutput {
		ArrayList _data;
		public RawCommandOutput() {
			_data = new ArrayList();
		}
		/// <summary>
		/// Matches GenerationDelegate so it can be set as a command's OutputGenerator to keep whole
		/// GLine objects.
		/// </summary>
		public static CommandOutput NewInstance(ScriptCommand cmd) {	return new RawCommandOutput();	}
		public override void Append(Tallelio.Guevara.Text.GLine line) {
			_data.Add(line);
		}
		public IList Result {
			get {
				// Returns the live list, not a copy.
				return _data;
			}
		}

	}

	//////////////////////////////////////////////////////////////////////
	/** ScriptEngine waits for a valid prompt when connected. It considers the prompt
	 * recognized only when it's reached twice.
	  */
	public class ScriptEngine : Guevara.ConnectionTag.IEventReceiver {
	
		Tallelio.Alex.Connection.AlConnection _connection;
		AlexScript _script;
		ArgumentResolver _resolver;
		IScriptingHost _host;

		/// <summary>
		/// Null until OnUpdate first needs a command, then created from the script.
		/// </summary>
		IEnumerator _cursor;
		ScriptCommandResult _currentCommand;
		private bool _abortFlag;
	
		PromptState _promptState;
		/// <summary>
		/// ID of the line last taken as a possible prompt; confirmation needs a matching line with
		/// a different ID.
		/// </summary>
		int _promptCandidateID;
		System.Text.RegularExpressions.Regex _promptRegex;

		public ScriptEngine(Tallelio.Alex.Connection.AlConnection con, AlexScript script) {
			_connection = con;
			_script = script;
			_promptState = PromptState.Unknown;
			_abortFlag = false;
			// Matches a whole trimmed line such as user@host> or [user@host(dir)]#, allowing only
			// spaces after the final character.
			_promptRegex = new System.Text.RegularExpressions.Regex(
				@"(^([A-Za-z0-9_\-\.]+)@([A-Za-z0-9_\-\.]+)>[ ]*\Z)|(^\[([A-Za-z0-9_\-\.]+)@([A-Za-z0-9_\-\.]+)(\([A-Za-z0-9\-\.]+\))*\]#[ ]*\Z)");
		}

		///////////////////////////////////////////////////////////////
		public IScriptingHost Host {
			get{return _host;}
			set{_host = value;}
		}

		public ArgumentResolver Resolver {
			get{return _resolver;}
			set{_resolver = value;}
		}

		/// <summary>
		/// Initializes every attribute of every command, registers for updates, then sends an empty
		/// line so the shell prints a fresh prompt for detection.
		/// </summary>
		public void AsyncExecute() {
			foreach(ScriptCommand cmd in _script) {
				if(cmd.Attributes!=null) {
					foreach(ScriptAttribute attr in cmd.Attributes) {
						attr.Initialize();
					}
				}
			}
			_cursor = null;
			_connection.AddEventReceiver(this);

			ScriptEngineUtil.WriteLine(_connection, "");
		}
	

		public void OnUpdate() {
			// Abort is handled first, then prompt detection, then the running command; a command
			// finishing here lets the next one start in the same call.
			lock(this) {
				try {
					if(_abortFlag) {
						if(_host!=null)_host.Aborted();
						_connection.RemoveEventReceiver(this); //イベント通知を解除
						return;
					}

					// Detection is skipped once the prompt is Fixed or while an attribute has it
					// Locked; while a probe newline awaits an answer, the call ends here.
					if(_promptState!=PromptState.Locked && _promptState!=PromptState.Fixed && UpdatePrompt()) {
						return;
					}

					//現在実行中のコマンドの状態をチェックする
					if(_currentCommand!=null) {
						UpdateState();
						if(CommandFinished(_currentCommand.State)) {
							if(_host!=null) _host.Proceeding(_currentCommand);
							_currentCommand = null;
						}
					}
	
					//現在実行中のコマンドがなくなっていたら次のコマンドに！
					if(_currentCommand==null) {
						if(_cursor==null)
							_cursor = _script.GetEnumerator();
						if(!_cursor.MoveNext()) {
							if(_host!=null) _host.FinishedAll();
							_connection.RemoveEventReceiver(this); //通知を解除
						}else {
							ScriptCommand cmd = (ScriptCommand)_cursor.Current;
							Guevara.Text.GLine last = ScriptEngineUtil.ObtainLastLine(_connection);
							int lastid = last==null ? 0 : last.ID;
							// The last non-blank line's ID is taken before sending, so output is
							// later read from the line after it; an empty document gives 0.
							_currentCommand = new ScriptCommandResult(cmd, cmd.Format(_resolver), CreateCommandOutput(cmd), lastid);
							//データを送信
							_connection.ConnectionTag.Connection.WriteChars(_currentCommand.RawInput.ToCharArray());
							_currentCommand.State = CommandState.Confirming;
						}
					}
				} catch(Exception) {
					// Any exception ends the run, and the host may receive a null command here.
					_connection.RemoveEventReceiver(this); //処理中の回線で切断された場合
					if(_host!=null) _host.Error(_currentCommand);
				}
			}
		}

		private void UpdateState() {
			Guevara.Text.GLine l = ScriptEngineUtil.ObtainLastLine(_connection);
			//反映前の状態を記録
			bool wasRunning = _currentCommand.State==CommandState.Processing;
			// wasRunning is read before this check, so a command confirmed in this call cannot
			// also complete in it; completion needs a later update.
			if(_currentCommand.State==CommandState.Confirming) {
				string paste = ScriptEngineUtil.GLineToString(ScriptEngineUtil.ObtainLastLine(_connection)).Trim();
				// Confirmation is a substring search for the raw input within the trimmed last
				// non-blank line.
				if(paste.IndexOf(_currentCommand.RawInput)!=-1) {
					_currentCommand.State=CommandState.Processing;
					ScriptEngineUtil.WriteLine(_connection, ""); //paste完了
				}else
					return;
			}


			//必要ならキャプチャプロセスを動かす
			ChangePromptAttribute chp = (ChangePromptAttribute)_currentCommand.Command.FindAttribute(typeof(ChangePromptAttribute));
			CommandPasteAttribute cpa = (CommandPasteAttribute)_currentCommand.Command.FindAttribute(typeof(CommandPasteAttribute));
			// A pending ChangePromptAttribute, subclasses included, is handled before a
			// CommandPasteAttribute, and while either runs the prompt is Locked so OnUpdate stops
			// prompt detection.
			if(chp!=null && chp.State!=CommandState.Succeeded) {
				_promptState = PromptState.Locked;
				chp.Process(this, _connection, _resolver);
			}else if(cpa!=null && cpa.State!=CommandState.Succeeded) {
				_promptState = PromptState.Locked;
				cpa.Process(this, _connection, _resolver);
			}else
			{
				//コマンドの実行が始まっていて新しい行が一行以上増えていて次のプロンプトを検出したら完成判定
				if(wasRunning && _currentCommand.FirstLineID<l.ID && _promptRegex.Match(ScriptEngineUtil.GLineToString(l)).Success) {
					//パースして出力を行に分配
					Guevara.Text.GLine s = _connection.ConnectionTag.Document.FindLineOrEdge(_currentCommand.FirstLineID+1);
					if(l.CharLength>0) {
						int until = l.ID;
						for(; s!=null&&s.ID<until; s=s.NextLine) {
							_currentCommand.Output.Append(s);
						}
						_currentCommand.State = CommandState.Succeeded;
					}
				}
			}
		}

		//Returns true if command is finished.
		static private bool CommandFinished(CommandState state) {
			// Failure also counts as finished, so OnUpdate moves on to the next command either
			// way.
			return state==CommandState.Succeeded || state==CommandState.Failure;
		}

		//generate CommandOutput
		private CommandOutput CreateCommandOutput(ScriptCommand cmd) {
			// Without a delegate each command gets a DefaultCommandOutput.
			CommandOutput.GenerationDelegate del = cmd.OutputGenerator;
			if(del==null)
				return new DefaultCommandOutput();
			return del(cmd);
		}
	
		public void DiscardPrompt() {
			// The next update re-detects the prompt, and this also ends any Locked state.
			_promptState = PromptState.Unknown;
		}

		public void Abort() {
			// Only sets a flag; teardown and the host's Aborted call happen on the next OnUpdate.
			_abortFlag = true;
		}

		enum PromptState{
			/// <summary>
			/// Fixed and Locked both stop prompt detection; Locked is set while an attribute drives
			/// the exchange.
			/// </summary>
			Unknown, Candidate1, Candidate2, Fixed, Locked
		}

		//Caution: this function is also used to change the prompt
		private bool UpdatePrompt() {
			// Returns true when OnUpdate must wait for the shell to answer a probe newline.
			bool needToWait = false;

			switch(_promptState) {
				// A match here is only a candidate: a newline is sent to see whether the prompt
				// repeats, and the call waits whether or not a match was found.
				case PromptState.Unknown :
					Guevara.Text.GLine l = ScriptEngineUtil.ObtainLastLine(_connection);
					if(_promptRegex.Match(ScriptEngineUtil.GLineToString(l)).Success) {
						_promptState = PromptState.Candidate2;
						_promptCandidateID = l.ID;
						ScriptEngineUtil.WriteLine(_connection, ""); //プロンプト検出 改行を送って確かめてみる
					}
					needToWait = true;
					break;
				case PromptState.Candidate2 :
					Guevara.Text.GLine m = ScriptEngineUtil.ObtainLastLine(_connection);
					// Only a new non-blank line with a different ID decides: a second match fixes
					// the prompt and lets commands start in this same update, otherwise that line
					// becomes the candidate and another probe is sent.
					if(m!=null && m.CharLength!=0 && m.ID!=_promptCandidateID) {
						if(_promptRegex.Match(ScriptEngineUtil.GLineToString(m)).Success) {
							_promptState = PromptState.Fixed; 
						}else {
							//プロンプトでないことが判明、検出処理に戻る
							_promptCandidateID = m.ID;
							ScriptEngineUtil.WriteLine(_connection, ""); //プロンプト検出 改行を送って確かめてみる
							needToWait = true;
						}
					}
					break;
			}

			return needToWait;
		}

		/// <summary>
		/// Reports the current command, which may be null, as an error and unregisters; any
		/// exception from either step is ignored.
		/// </summary>
		public void OnDisconnect() {
			try {
				if(_host!=null) {
					_host.Error(_currentCommand);
				}
				_connection.RemoveEventReceiver(this);
			}
			catch(Exception) {
			}
		}
	}

	public class ScriptEngineUtil {
		/// <summary>
		/// Static, so these totals span every connection and engine in the process.
		/// </summary>
		public static int _linesWritten;
		public static int _emptyLinesWritten;
		public static void WriteLine(Tallelio.Alex.Connection.AlConnection con, string line) {
			// Null or empty lines count as empty; appending the newline to null still sends just
			// the newline.
			if(line==null || line.Length==0)
				_emptyLinesWritten++;
			// The newline follows the connection's transmit setting, so CRLF appends \r\n.
			line += EOLString(con.ConnectionTag.Connection.Param.TransmitNL);
			con.ConnectionTag.Connection.WriteChars(line.ToCharArray());
			_linesWritten++;
		}	
		public static string EOLString(VaraTerm.NewLine nl) {
			switch(nl) {
				case VaraTerm.NewLine.CR: return "\r";
				case VaraTerm.NewLine.LF: return "\n";
				case VaraTerm.NewLine.CRLF: return "\r\n";
				// Any other NewLine value throws, so WriteLine fails for such a setting.
				default : throw new ArgumentException();
			}
		}
		//Returns null if no line
		static public Guevara.Text.GLine ObtainLastLine(Tallelio.Alex.Connection.AlConnection con) {
			// Trailing lines with no characters are skipped by walking PrevLine, so a document of
			// only blank lines gives null.
			Guevara.Text.GLine line=con.ConnectionTag.Document.LastLine;
			for(;line!=null && line.CharLength==0;) {
				line = line.PrevLine;
			}
			return line;
		}

		static public string GLineToString(Guevara.Text.GLine l) {
			if(l==null)return "";
			// Trimming lets a prompt with trailing spaces still match the regex.
			return new string(l.Text, 0, l.CharLength).Trim();
		}
	}

}
