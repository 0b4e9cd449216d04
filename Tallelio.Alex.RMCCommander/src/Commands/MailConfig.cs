/*
 * Adds a menu command that opens the mail configuration dialog for a single RMC, plus three
 * scripted tasks that talk to the device. The get task runs two read-back commands and passes each
 * non-comment output line to data pickers. The pickers' handlers fill a MailConfigData, tracking
 * which port the following per-port lines belong to. The set task compares edited data with the
 * loaded snapshot and emits commands only for what differs, grouped per port. The service task
 * turns the mail service on or off, then reads the configuration back to report whether it now
 * runs.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using Crownwood.DotNetMagic.Menus;

using Tallelio.Alex;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
    public class MailConfigCommand : AlCommand
    {
        /// <summary>
        /// Builds the menu entry, with Order setting its position relative to other entries and
        /// ImageIndex choosing its icon from the shared image list.
        /// </summary>
        public override AlMenuItem ConstructMenu() {
            AlMenuItem item = new AlMenuItem(this,"mail-config");
            item.Text = CommanderEnv.Strings.GetString("Menu.MailConfig");
            item.Order = 2040;
            item.ImageList = AlEnv.ImageList.IL16;
            item.ImageIndex = 14;
            return item;
        }
		
        public override void AdjustMenu(AlexObject[] target, AlMenuItem menu) {
            // Enabled only when exactly one object is selected and it is an RMC with a known
            // model; a multiple selection, a non-RMC or an Unknown model all disable the item.
            if(target.Length == 1 && target[0] is RMC) {
                RMC rmc = target[0] as RMC;
                if(rmc.Model == RMCModel.Unknown) {
                    menu.Enabled = false;
                    return;
                }
                menu.Enabled = true;
                return;
            }
            menu.Enabled = false;
        }
		
        public override FeatureTarget Target {
            get { return FeatureTarget.RMC;}
        }

        public override CommandResult Exec(AlexObject[] targets,string command_id) {
            // The cast relies on the rule in AdjustMenu, which guarantees an RMC at index 0; the
            // dialog result maps OK to Succeeded and anything else to Cancelled.
            RMC rmc = (RMC) targets[0];
            CommanderUtil.ActivateSessionView();
            MailConfigDialog dialog = new MailConfigDialog(rmc);
            if(dialog.ShowDialog(AlEnv.Frame) == DialogResult.OK) return CommandResult.Succeeded;
            else return CommandResult.Cancelled;
        }
    }

    /// <summary>
    /// Reads an RMC's mail configuration into the MailConfigData passed in, filling that object in
    /// place rather than creating one.
    /// </summary>
    class MailConfigGetTask : SyncScriptTaskWindow {
        MailConfigData _data = null;
        /// <summary>
        /// Port that per-port lines are currently written to; a set port line sets it, and a line
        /// that can't be resolved clears it so later per-port lines are skipped until the next
        /// valid port.
        /// </summary>
        MailConfigData.PortInfo _targetPortInfo = null;
        ArrayList _pickers = null;
        ArrayList _mailPickers = null;
        int _currentPortNumber = 0;
        
        public MailConfigGetTask(MailConfigData data, RMC rmc) : base(rmc) {
            _data = data;
            this.Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
            this.Script = GetScript();
            //set the argument resolver
            SimpleArgumentResolver argResolver = new SimpleArgumentResolver();
            // Maps the enable-pass argument name to the connection's enable password for this
            // script run.
            argResolver.Add("enable-pass", ConnectionParam.EnablePassword);
            this.Resolver = argResolver;
            
            // The pickers must exist before OnFinishedAll runs, so they are built here rather than
            // lazily.
            this.DataPickerInitialize();
        }
        
        protected override void OnFinishedAll(IEnumerable results) {
            base.OnFinishedAll (results);
            
            foreach(ScriptCommandResult result in results) {
                // The mailport test must come first, because "show running-config mailport" also
                // starts with "show running-config mail" and would otherwise go to the global
                // handler.
                if(result.RawInput.StartsWith("show running-config mailport")) {
                    ShowRunningConfigMailPortHandling(result.Output);
                }else if(result.RawInput.StartsWith("show running-config mail")) {
                    ShowRunningConfigMailHandling(result.Output);
                }
            }
        }
        
        private void ShowRunningConfigMailPortHandling(CommandOutput cmdOutput) {
            DefaultCommandOutput output = (DefaultCommandOutput) cmdOutput;
            
            string targetString = null;
			
            for(int i = 0; i < output.Result.Length; i++) {
                targetString = output.Result[i];
                //no problem because expecting line comment is only top of line
                if(!targetString.StartsWith(";")) {
                    // Every picker sees every line and its pattern decides whether its handler
                    // fires, so the order of output lines, not of pickers, decides which port a
                    // setting lands on.
                    foreach(DataPicker picker in _pickers) {
                        picker.Execute(targetString);
                    }
                }
            }	
        }

        private void ShowRunningConfigMailHandling(CommandOutput cmdOutput) {
            DefaultCommandOutput output = (DefaultCommandOutput) cmdOutput;
            
            string targetString = null;
			
            for(int i = 0; i < output.Result.Length; i++) {
                targetString = output.Result[i];
                //no problem because expecting line comment is only top of line
                if(!targetString.StartsWith(";")) {
                    // Only the three global pickers run on this output, so no port is touched
                    // here.
                    foreach(DataPicker picker in _mailPickers) {
                        picker.Execute(targetString);
                    }
                }
            }	
        }

        private void DataPickerInitialize() {
            _pickers = new ArrayList();
            // Patterns ending in a space before .* need an argument; the mail-encryption pattern
            // has no space, so the bare line (PGP) matches as well as the form with res.
            _pickers.Add(new SingleLineDataPicker("set port .*"              , "set port"              , new DataPicker.DataPickHandler(PHPort) ));
            _pickers.Add(new SingleLineDataPicker("set mailto .*"            , "set mailto"            , new DataPicker.DataPickHandler(PHMailTo) ));
            _pickers.Add(new SingleLineDataPicker("set errors-to .*"         , "set errors-to"         , new DataPicker.DataPickHandler(PHErrorTo) ));
            _pickers.Add(new SingleLineDataPicker("set max-nmr-of-chars .*"  , "set max-nmr-of-chars"  , new DataPicker.DataPickHandler(PHMaxNumOfChars) ));
            _pickers.Add(new SingleLineDataPicker("set max-nmr-of-lines .*"  , "set max-nmr-of-lines"  , new DataPicker.DataPickHandler(PHMaxNumOfLines) ));
            _pickers.Add(new SingleLineDataPicker("set inactivity-timer .*"  , "set inactivity-timer"  , new DataPicker.DataPickHandler(PHInactivityTimer) ));
            _pickers.Add(new SingleLineDataPicker("set mail-encryption.*"    , "set mail-encryption"   , new DataPicker.DataPickHandler(PHMailEncryption) ));
            
            _mailPickers = new ArrayList();
            _mailPickers.Add(new SingleLineDataPicker("set mail-service.*"        , "set mail-service"        , new DataPicker.DataPickHandler(PHMailService)));
            _mailPickers.Add(new SingleLineDataPicker("set mail-certification.*"  , "set mail-certification"  , new DataPicker.DataPickHandler(PHMailCertification)));
            _mailPickers.Add(new SingleLineDataPicker("set mail-relayhost .*"     , "set mail-relayhost"      , new DataPicker.DataPickHandler(PHMailRelayHost)));
        }
        
        private void PHPort(string value) {
            try {
                // Skips the first two characters of the value and parses the rest as the port
                // index; a short or non-numeric value, or an index outside Ports, throws, and the
                // catch then clears the target port.
                _currentPortNumber = Int32.Parse(value.Substring(2));
                _targetPortInfo = _data.Ports[_currentPortNumber];
            }catch(Exception) {
                _targetPortInfo = null;
            }		
        }
        
        private void PHMailTo(string value) {
            if(_targetPortInfo != null) {
                _targetPortInfo.ToAddress = value;
            }
        }
        
        private void PHErrorTo(string value) {
            if(_targetPortInfo != null) {
                _targetPortInfo.ErrorAddress = value;
            }
        }
        
        private void PHMaxNumOfChars(string value) {
            if(_targetPortInfo != null) {
                // Parsed as a decimal integer; if the line never appears the port keeps its -1
                // default.
                _targetPortInfo.MaxNumOfChar = Int32.Parse(value);
            }
        }
        
        private void PHMaxNumOfLines(string value) {
            if(_targetPortInfo != null) {
                _targetPortInfo.MaxNumOfLine = Int32.Parse(value);
            }
        }
        
        private void PHInactivityTimer(string value) {
            if(_targetPortInfo != null) {
                _targetPortInfo.InactivityTimer = Int32.Parse(value);
            }
        }
        
        private void PHMailEncryption(string value) {
            if(_targetPortInfo != null) {
                // An empty value means PGP and "res" means RES; any other value leaves the current
                // setting unchanged, which is None on a fresh port.
                if(value.Length == 0) {
                    _targetPortInfo.Encryption = MailPortConstants.Encryption.PGP;
                }else if(value == "res") {
                    _targetPortInfo.Encryption = MailPortConstants.Encryption.RES;
                }
            }
        }
        
        private void PHMailService(string value) {
            // The presence of the line is the signal and its value is ignored; nothing resets the
            // flag to false, so a correct reading needs a fresh MailConfigData.
            _data.IsRunningMailService = true;
        }
        
        private void PHMailCertification(string value) {
            _data.IsCertificationEnabled = true;
        }
        
        private void PHMailRelayHost(string value) {
            _data.IsRelayHostEnabled = true;
            // Trimmed so later comparison with an edited host isn't thrown off by surrounding
            // whitespace.
            _data.RelayHost = value.Trim();
        }

        /**
         * get the script for obtaining mail config
         **/
        private AlexScript GetScript() {
            AlexScript script = new AlexScript();

            // Setup commands run first; the two show commands come last, and OnFinishedAll picks
            // their results out by raw input.
            script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
            script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
            script.AddCommand(CommanderUtil.CreateDisableCommand());
            script.AddCommand(CommanderUtil.CreateEnablePassCommand());
            script.AddCommand(CommanderUtil.CreateCommand("show running-config mailport"));
            script.AddCommand(CommanderUtil.CreateCommand("show running-config mail"));
			
            return script;
        }
    }
    
    /// <summary>
    /// Writes back only the settings that differ between the edited data and the snapshot loaded
    /// from the device.
    /// </summary>
    class MailConfigSetTask : SyncScriptTaskWindow {
        MailConfigData _data;
        /// <summary>
        /// Snapshot as read from the device, used only for comparison and never written to the
        /// device.
        /// </summary>
        MailConfigData _loadedData;
        public MailConfigSetTask(MailConfigData data, MailConfigData loadedData, RMC rmc) : base(rmc) {
            _data = data;
            _loadedData = loadedData;
            this.Message = CommanderEnv.Strings.GetString("Message.Common.UpdatingRMCSetting");
            this.Script = GetScript();
            //set the argument resolver
            SimpleArgumentResolver argResolver = new SimpleArgumentResolver();
            argResolver.Add("enable-pass", ConnectionParam.EnablePassword);
            this.Resolver = argResolver;
        }
		
        private AlexScript GetScript() {
            AlexScript script = new AlexScript();

            script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
            script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
            script.AddCommand(CommanderUtil.CreateDisableCommand());
            script.AddCommand(CommanderUtil.CreateEnablePassCommand());
            
            ArrayList commands = new ArrayList();
            MailConfigData.PortInfo port = null;
            MailConfigData.PortInfo loadedPort = null;
            // Assumes both objects have the same number of ports and that index i refers to the
            // same port in each.
            for(int i = 0; i < _data.Ports.Length; i++) {
                port = _data.Ports[i];
                loadedPort = _loadedData.Ports[i];
                // The list is reused for every port, so it is cleared before that port's
                // differences are collected.
                commands.Clear();
                
                if(port.ToAddress != loadedPort.ToAddress) {
                    // A null, empty or whitespace-only address clears the setting with the "no"
                    // form instead of sending a blank address.
                    if(port.ToAddress == null || port.ToAddress.Trim().Length == 0) {
                        commands.Add(CommanderUtil.CreateCommand("set no mailto"));
                    } else {
                        commands.Add(CommanderUtil.CreateCommand("set mailto {0}", port.ToAddress));
                    }
                }
                if(port.ErrorAddress != loadedPort.ErrorAddress) {
                    if(port.ErrorAddress == null || port.ErrorAddress.Trim().Length == 0) {
                        commands.Add(CommanderUtil.CreateCommand("set no errors-to"));
                    } else {
                        commands.Add(CommanderUtil.CreateCommand("set errors-to {0}", port.ErrorAddress));
                    }
                }
                if(port.MaxNumOfChar != loadedPort.MaxNumOfChar) {
                    commands.Add(CommanderUtil.CreateCommand("set max-nmr-of-chars {0}", port.MaxNumOfChar));
                }
                if(port.MaxNumOfLine != loadedPort.MaxNumOfLine) {
                    commands.Add(CommanderUtil.CreateCommand("set max-nmr-of-lines {0}", port.MaxNumOfLine));
                }
                if(port.InactivityTimer != loadedPort.InactivityTimer) {
                    commands.Add(CommanderUtil.CreateCommand("set inactivity-timer {0}", port.InactivityTimer));
                }
                // PGP sends the bare command, RES adds res, and None (the default case) removes
                // encryption.
                if(port.Encryption != loadedPort.Encryption) {
                    switch(port.Encryption) {
                        case MailPortConstants.Encryption.PGP:
                            commands.Add(CommanderUtil.CreateCommand("set mail-encryption"));
                            break;
                        case MailPortConstants.Encryption.RES:
                            commands.Add(CommanderUtil.CreateCommand("set mail-encryption res"));
                            break;
                        default:
                            commands.Add(CommanderUtil.CreateCommand("set no mail-encryption"));
                            break;
                    }
                }
                
                if(commands.Count > 0) {
                    script.AddCommand(CommanderUtil.CreateSetPortCommand(string.Format("ml{0}",port.PortNumber)));
                    foreach(ScriptCommand command in commands) {
                        script.AddCommand(command);
                    }
                    script.AddCommand(CommanderUtil.CreateEndCommand());
                }
                
            }

            // Certification is global, so it is sent outside any port block, and only when the
            // flag changed.
            if(_data.IsCertificationEnabled != _loadedData.IsCertificationEnabled) {
                if(_data.IsCertificationEnabled) {
                    script.AddCommand(CommanderUtil.CreateCommand("set mail-certification"));
                } else {
                    script.AddCommand(CommanderUtil.CreateCommand("set no mail-certification"));
                }
            }

            // When enabled, the host is sent only if it changed; when disabled, "no
            // mail-relayhost" is sent only if it was enabled on the device.
            if(_data.IsRelayHostEnabled) {
                if(_data.RelayHost != _loadedData.RelayHost) {
                    script.AddCommand(CommanderUtil.CreateCommand("set mail-relayhost {0}", _data.RelayHost));
                }
            } else {
                if(_loadedData.IsRelayHostEnabled) {
                    script.AddCommand(CommanderUtil.CreateCommand("set no mail-relayhost"));
                }
            }

            return script;
        }
    }

    /// <summary>
    /// Starts or stops the mail service, then reads the mail configuration back to learn the
    /// resulting state.
    /// </summary>
    class MailServiceControlTask: SyncScriptTaskWindow {
        bool _service;
        /// <summary>
        /// Stays false unless the read-back output contains a set mail-service line.
        /// </summary>
        bool _running = false;
        ArrayList _pickers = null;
        
        public MailServiceControlTask(bool service, RMC rmc) :base(rmc) {
            _service = service;
            if(_service) {
                this.Message = CommanderEnv.Strings.GetString("Message.MailConfigDialog.NowAttemptingToStartMailService");
            } else {
                this.Message = CommanderEnv.Strings.GetString("Message.MailConfigDialog.NowAttemptingToStopMailService");
            }
            this.Script = GetScript();
            //set the argument resolver
            SimpleArgumentResolver argResolver = new SimpleArgumentResolver();
            argResolver.Add("enable-pass", ConnectionParam.EnablePassword);
            this.Resolver = argResolver;

            this.DataPickerInitialize();
        }
        
        public bool IsMailServiceRunning {
            get {
                return _running;
            }
        }

        protected override void OnFinishedAll(IEnumerable results) {
            base.OnFinishedAll (results);
            
            foreach(ScriptCommandResult result in results) {
                // Only the read-back command's output is inspected; the output of the start or
                // stop command is ignored.
                if(result.RawInput.StartsWith("show running-config mail")) {
                    ShowRunningConfigMailHandling(result.Output);
                }
            }
        }

        private void ShowRunningConfigMailHandling(CommandOutput cmdOutput) {
            DefaultCommandOutput output = (DefaultCommandOutput) cmdOutput;
            
            string targetString = null;
			
            for(int i = 0; i < output.Result.Length; i++) {
                targetString = output.Result[i];
                //no problem because expecting line comment is only top of line
                if(!targetString.StartsWith(";")) {
                    foreach(DataPicker picker in _pickers) {
                        picker.Execute(targetString);
                    }
                }
            }	
        }

        private void DataPickerInitialize() {
            _pickers = new ArrayList();
            _pickers.Add(new SingleLineDataPicker("set mail-service.*"        , "set mail-service"        , new DataPicker.DataPickHandler(PHMailService)));
        }

        private void PHMailService(string value) {
            // Any matching line means the service is running, whatever the value.
            _running = true;
        }

        private AlexScript GetScript() {
            AlexScript script = new AlexScript();

            script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
            script.AddCommand(CommanderUtil.CreateDisableCommand());
            script.AddCommand(CommanderUtil.CreateEnablePassCommand());
			
            // A true service flag adds the command that starts the service, and false adds its
            // "no" form.
            if(_service) {
                script.AddCommand(CommanderUtil.CreateCommand("set mail-service"));
            }else {
                script.AddCommand(CommanderUtil.CreateCommand("set no mail-service"));    
            }
            // Runs after the change, so IsMailServiceRunning reflects the device's state after the
            // command, not the requested one.
            script.AddCommand(CommanderUtil.CreateCommand("show running-config mail"));
			
            return script;
        }
    }
}
