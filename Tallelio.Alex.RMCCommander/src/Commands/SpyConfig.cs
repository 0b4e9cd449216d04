/*
 * Adds a menu command that opens a spy configuration dialog for one RMC of known model, and a task
 * that reads the RMC's current spy and target-filter settings by running a script.
 * SpyConfigGetTask builds its script in the constructor: terminal and enable setup, "show
 * running-config system", then one "show target-filter" per target type except custom, rpc and
 * rpm. When all results arrive, OnFinishedAll routes each output by its command text. System
 * config lines go to a "set spy" picker that turns each into a SpyEntry added to the shared
 * SpyConfigData, and each filter listing becomes a TargetFilterData in Filters, keyed by type.
 */
namespace Tallelio.Alex.RMCCommander.Commands {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using Crownwood.DotNetMagic.Controls;
    using Crownwood.DotNetMagic.Common;
    using Crownwood.DotNetMagic.Docking;
    using Crownwood.DotNetMagic.Menus;
    using System.Windows.Forms;
    using Tallelio.Alex.Objects;
    using Tallelio.Alex.Features;
    using Tallelio.Alex.Menus;
    using Tallelio.Alex.Scripting;
    using Tallelio.Alex.RMCCommander;

    public class SpyConfigCommand : AlCommand {
        public override AlMenuItem ConstructMenu() {
            AlMenuItem mnuFeature = new AlMenuItem(this,"spy-config");
            mnuFeature.Text=CommanderEnv.Strings.GetString("Menu.SpyConfig");
            mnuFeature.Order = 2050;
            mnuFeature.ImageList=AlEnv.ImageList.IL16;
            mnuFeature.ImageIndex=21;
            return mnuFeature;
        }

        /// <summary>
        /// The menu is enabled only when exactly one object is selected, it is an RMC, and its
        /// model is not Unknown; any other selection disables it.
        /// </summary>
        public override void AdjustMenu(AlexObject[] target,AlMenuItem menu) {
            if(target.Length == 1 && target[0] is RMC) {
                RMC rmc = target[0] as RMC;
                if(rmc.Model == RMCModel.Unknown) {
                    menu.Enabled = false;
                } else {
                    menu.Enabled = true;
                }
            } else {
                menu.Enabled = false;
            }
        }
        
        public override FeatureTarget Target { get {return FeatureTarget.RMC;} }
        
        /// <summary>
        /// Casts the first target without checking, relying on AdjustMenu to enable the menu only
        /// for a single RMC. Only an OK close counts as Succeeded; every other dialog result is
        /// reported as Cancelled.
        /// </summary>
        public override CommandResult Exec(AlexObject[] targets,string command_id) {
            RMC rmc = (RMC)targets[0];
            
            CommanderUtil.ActivateSessionView();
            SpyConfigDialog dlg = new SpyConfigDialog(rmc);
            
            if(dlg.ShowDialog(AlEnv.Frame) == System.Windows.Forms.DialogResult.OK) {
                return CommandResult.Succeeded;
            } else {
                return CommandResult.Cancelled;
            }
        }
    }
    
    /// <summary>
    /// Holds one target type's filter listing: the raw output lines joined as FilterScript and the
    /// filter names found in them.
    /// </summary>
    internal class TargetFilterData {
        private string _targetType = null;
		private ArrayList _filters = null;
        private string _filterScript = null;
		
        public TargetFilterData() {
			_filters = new ArrayList();
        }
        
        public string TargetType {
            get {return _targetType;}
            set {_targetType = value;}
        }
        
        /// <summary>
        /// There is no setter; the list is created in the constructor, so it is never null and
        /// callers add to it in place.
        /// </summary>
        public ArrayList Filters {
            get {return _filters;}
        }
        
        public string FilterScript {
            get {return _filterScript;}
            set {_filterScript = value;}
        }
    }

    internal class SpyConfigGetTask : SyncScriptTaskWindow {
		
        private SpyConfigData _data = null;
        private TargetConfigData _targetConfigData = null;
        private MailConfigData _mailConfigData = null;
        private ArrayList _pickers = null;
        private ArrayList _systemPickers = null;
        private Hashtable _filters = null;
		
        public SpyConfigGetTask(SpyConfigData data,RMC rmc,TargetConfigData targetConfigData,MailConfigData mailConfigData)
            :base(rmc) {
            _data=data;
            _targetConfigData = targetConfigData;
            _mailConfigData = mailConfigData;
            // Filters must exist before results arrive, since OnFinishedAll fills it.
            _filters = new Hashtable();
			
            Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
            // GetScript reads _targetConfigData, so that field has to be assigned first.
            Script = GetScript();
            // Supplies the "enable-pass" script argument from the connection's enable password.
            SimpleArgumentResolver resolver=new SimpleArgumentResolver();
            resolver.Add("enable-pass",ConnectionParam.EnablePassword);
            Resolver = resolver;
            // The pickers must exist before OnFinishedAll runs, because
            // ShowRunningConfigSystemHandling iterates _systemPickers.
            DataPickerInitialize();
        }
        
        public Hashtable  Filters {
            get {return _filters;}
        }
		
        /// <summary>
        /// Results are told apart only by the start of their command text; outputs of the setup
        /// commands match neither branch and are ignored.
        /// </summary>
        protected override void OnFinishedAll(System.Collections.IEnumerable results) {
            base.OnFinishedAll (results);
            string targetType = null;
            foreach(ScriptCommandResult result in results) {
                if(result.RawInput.StartsWith("show running-config system")) {
                    ShowRunningConfigSystemHandling((DefaultCommandOutput)result.Output);
                } else if(result.RawInput.StartsWith("show target-filter")) {
                    // Index 19 skips "show target-filter" and the following space, so "show
                    // target-filter abc" yields "abc" as the type key.
                    targetType = result.RawInput.Substring(19);
                    ShowTargetFilterHandling(targetType,(DefaultCommandOutput)result.Output);
                }
            }
        }
        
        private void ShowRunningConfigSystemHandling(DefaultCommandOutput cmdOutput) {
            string[] lines = cmdOutput.Result;
            string line = null;
            for(int i = 0;i < lines.Length; i++) {
                line=lines[i];
                // Lines starting with ';' are never offered to the pickers.
                if(line.StartsWith(";")) continue;
                
                // Each remaining line is offered to every system picker; the only one registered
                // handles "set spy" lines.
                foreach(DataPicker picker in _systemPickers) {
                    picker.Execute(line);
                }
            }
        }

        private void ShowTargetFilterHandling(string targetType,DefaultCommandOutput cmdOutput) {
            string[] lines = cmdOutput.Result;
            TargetFilterData filterData = new TargetFilterData();
            System.Text.StringBuilder filterScript = new System.Text.StringBuilder();
            string line = null;
            for(int i = 0;i < lines.Length; i++) {
                line=lines[i];
                // Every line, filter or not, is kept in FilterScript with a CRLF ending.
                filterScript.AppendFormat("{0}\r\n",line);
                if(line.StartsWith("set target-filter")) {
                    // Tokens are split on single spaces, so in "set target-filter a b" paras[3] is
                    // "b"; names starting with "config" are left out of Filters.
                    string[] paras = line.Split(' ');
                    if(!paras[3].StartsWith("config")) {
                        filterData.Filters.Add(paras[3]);
                    }
                }
            }
            filterData.FilterScript = filterScript.ToString();
            filterData.TargetType = targetType;
			
            // Hashtable.Add throws if the same type key is added twice, so each type must be
            // queried only once.
            _filters.Add(targetType,filterData);
        }

        private void DataPickerInitialize() {
            _pickers = new ArrayList();
            _systemPickers = new ArrayList();
            // Lines matching "set spy .*" are handed to PHSpy, which reads the value as
            // space-separated tokens.
            _systemPickers.Add(new SingleLineDataPicker("set spy .*","set spy",new DataPicker.DataPickHandler(PHSpy)));
        }
				
        /// <summary>
        /// Two tokens mean source and destination with no filter; three mean source, filter number,
        /// destination. COM and TARGET numbers index the target ports one-based, so "com2" reads
        /// Ports[1]. Mail numbers index mail Ports directly, so "ml1" reads Ports[1]. RMC and
        /// syslog sides use -1 as their port number.
        /// </summary>
        private void PHSpy(string value) {
            SpyConfigData.SpyEntry entry=new SpyConfigData.SpyEntry();
            string[] paras=value.Split(' ');
            if(paras.Length == 2) {
                if(paras[0].StartsWith("com")) {
                    entry.SourceType = SpyConfigData.SpyEntry.PortType.COM;
                    entry.SourcePortNumber = int.Parse(paras[0].Substring(3));
                    entry.SourceDescription = _targetConfigData.Ports[entry.SourcePortNumber - 1].Description;
                    entry.SourceTargetType = _targetConfigData.Ports[entry.SourcePortNumber - 1].TargetType;
                } else if(paras[0].StartsWith("rmc")) {
                    entry.SourceType = SpyConfigData.SpyEntry.PortType.RMC;
                    entry.SourcePortNumber = -1;
                } else if(paras[0].StartsWith("target")) {
                    // Unlike the COM case, a TARGET source gets no SourceTargetType.
                    entry.SourceType = SpyConfigData.SpyEntry.PortType.TARGET;
                    entry.SourcePortNumber = int.Parse(paras[0].Substring(6));
                    entry.SourceDescription = _targetConfigData.Ports[entry.SourcePortNumber - 1].Description;
                }
                entry.IsFilterEnabled = false;
                if(paras[1].StartsWith("ml")) {
                    entry.DestinationType = SpyConfigData.SpyEntry.PortType.MAIL;
                    entry.DestinationPortNumber = int.Parse(paras[1].Substring(2));
                    entry.DestinationMailAddress = _mailConfigData.Ports[entry.DestinationPortNumber].ToAddress;
                } else if(paras[1].StartsWith("syslog")) {
                    entry.DestinationType = SpyConfigData.SpyEntry.PortType.SYSLOG;
                    entry.DestinationPortNumber = -1;
                    // Substring(7) drops the word "syslog" and the one character after it; the
                    // rest is stored as the host.
                    entry.DestinationHost = paras[1].Substring(7);
                }
            } else if(paras.Length == 3) {
                if(paras[0].StartsWith("com")) {
                    entry.SourceType = SpyConfigData.SpyEntry.PortType.COM;
                    entry.SourcePortNumber = int.Parse(paras[0].Substring(3));
                    entry.SourceDescription = _targetConfigData.Ports[entry.SourcePortNumber - 1].Description;
                    entry.SourceTargetType = _targetConfigData.Ports[entry.SourcePortNumber - 1].TargetType;
                } else if(paras[0].StartsWith("rmc")) {
                    entry.SourceType = SpyConfigData.SpyEntry.PortType.RMC;
                    entry.SourcePortNumber = -1;
                } else if(paras[0].StartsWith("target")) {
                    entry.SourceType = SpyConfigData.SpyEntry.PortType.TARGET;
                    entry.SourcePortNumber = int.Parse(paras[0].Substring(6));
                    entry.SourceDescription = _targetConfigData.Ports[entry.SourcePortNumber - 1].Description;
                }
                entry.IsFilterEnabled = true;
                // The first three characters of the middle token are dropped and the rest parsed
                // as the filter number.
                entry.FilterNumber = int.Parse(paras[1].Substring(3));
                if(paras[2].StartsWith("ml")) {
                    entry.DestinationType = SpyConfigData.SpyEntry.PortType.MAIL;
                    entry.DestinationPortNumber = int.Parse(paras[2].Substring(2));
                    entry.DestinationMailAddress = _mailConfigData.Ports[entry.DestinationPortNumber].ToAddress;
                } else if(paras[2].StartsWith("syslog")) {
                    entry.DestinationType = SpyConfigData.SpyEntry.PortType.SYSLOG;
                    entry.DestinationPortNumber = -1;
                    entry.DestinationHost = paras[2].Substring(7);
                }
            }
            // The entry is added even when the token count is neither two nor three, leaving its
            // fields at their defaults.
            _data.Add(entry);
        }
    

        /// <summary>
        /// Setup commands come first so that the show commands run after the terminal, prompt and
        /// enable settings.
        /// </summary>
        private AlexScript GetScript() {
            AlexScript script = new AlexScript();
            
            script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
            script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
            script.AddCommand(CommanderUtil.CreateDisableCommand());
            script.AddCommand(CommanderUtil.CreateEnablePassCommand());
            script.AddCommand(CommanderUtil.CreateCommand("show running-config system"));
			
            foreach(string type in _targetConfigData.TargetTypes) {
                // Types skipped here get no query, so Filters holds no entry for them.
                if(type != "custom" && type != "rpc" && type != "rpm") {
                    script.AddCommand(CommanderUtil.CreateCommand("show target-filter {0}",type));
                }
                
            }
            return script;
        }
    }
}
