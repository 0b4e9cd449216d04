/*
 * Runs a script on an RMC and pulls its hardware model, MAC address, software version and hostname
 * out of the command output. The constructor sets the message, builds the script and creates the
 * data pickers. When every command has finished, OnFinishedAll sends each result, chosen by its
 * exact raw command text, to a handler. The handler passes the output lines through the pickers,
 * and their callbacks store values in fields read through the properties. The software version is
 * written straight onto TargetRMC instead.
 */
using System;
using System.Collections;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Net;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander
{
	/// <summary>
	/// Task to execute show version command and to resister the decceries to RMC Database. 
	/// </summary>
	internal class ShowVersionTask : SyncScriptTaskWindow
	{
        /// <summary>
        /// Holds the pickers for the version output, each tried against every line.
        /// </summary>
        private System.Collections.ArrayList _versionPickers = null;
        private DataPicker _hostnamePicker = null;
        private MACAddress _macAddress = null;
        /// <summary>
        /// Stays Unknown unless the hardware-model picker fires.
        /// </summary>
        private RMCModel _rmcModel = RMCModel.Unknown;
        private string _hostname = null;

        public ShowVersionTask(RMC rmc)
            :
            base(rmc)
		{
			Message = CommanderEnv.Strings.GetString("Message.AddRMCDialog.ShowVersionExecuting");
			Script = GetScript();

            // setup DataPickers
            DataPickerInitialize();
		}

		protected override void OnFinishedAll(IEnumerable results)
		{
			base.OnFinishedAll (results);

            // Results whose raw input matches neither string are ignored, and matching is
            // case-sensitive.
            foreach (ScriptCommandResult cmdResult in results)
            {
                if (cmdResult.RawInput.Equals("show version"))
                {
                    ShowVersionHandling(cmdResult.Output);
                }

                else if (cmdResult.RawInput.Equals("show hostname"))
                {
                    ShowHostnameHandling(cmdResult.Output);
                }
            }
		}

        private void ShowVersionHandling(CommandOutput cmdOutput)
        {
            // The cast expects a DefaultCommandOutput, and any other output type throws
            // InvalidCastException.
            DefaultCommandOutput defCmdResult = (DefaultCommandOutput)cmdOutput;

            // Because DataPickers execute in order, matched DataPicker must be executed first
            for (int i = 0; i < defCmdResult.Result.Length; i++)
            {
                foreach (DataPicker dpVersion in _versionPickers)
                {
                    dpVersion.Execute(defCmdResult.Result[i]);
                }
            }
        }

        private void ShowHostnameHandling(CommandOutput cmdOutput)
        {
            DefaultCommandOutput defCmdResult = (DefaultCommandOutput)cmdOutput;

            // Only the first output line is used, so an empty Result throws instead of leaving
            // Hostname null.
            _hostnamePicker.Execute(defCmdResult.Result[0]);
        }

        // initialize DataPickers for each field of RMCModel
        private void DataPickerInitialize()
        {
            _versionPickers = new System.Collections.ArrayList();

            _versionPickers.Add(
              // Hardware model      : RMC910H           systemset model RMC910H 
               new SingleLineDataPicker(
               // [hH]ardware [mM]odel      : .*
               "[hH]ardware [mM]odel      : .*",
               // Hardware model      :
               "Hardware model      :", // note: use "---" for skip
               new DataPicker.DataPickHandler(PHHardwareModel)));

            _versionPickers.Add(
              // MAC address         : 000E186100F1,
                new SingleLineDataPicker(
               // MAC [aA]ddress         : .*
                "MAC [aA]ddress         : .*",
                // MAC address         :
                "MAC address         :", // note: use "---" for skip
                new DataPicker.DataPickHandler(PHMacAddress)));

            _versionPickers.Add(
              // Software version    : 9.00,
                new SingleLineDataPicker(
              // [sS]oftware [vV]ersion    : .*
                "[sS]oftware [vV]ersion    : .*",
              // Software version    :
                "Software version    :", // note: use "---" for skip
                new DataPicker.DataPickHandler(PHSoftwareVersion)));

            // The ".*" pattern with an empty prefix matches any line, so the whole line becomes
            // the hostname.
            _hostnamePicker =
                new SingleLineDataPicker(
                ".*",
                "",
                new DataPicker.DataPickHandler(PHHostname));
        }

        private void PHHardwareModel(string value)
        {
            // Hardware model      : RMC900
            _rmcModel = AlexUtil.ParseRMCModel(value);
        }

        private void PHMacAddress(string value)
        {
            // MAC address         : 000E186100F1,
            string strMac = value.Substring(0, Math.Min(17, value.Length));

            // If parsing fails, _macAddress is set back to null, so the MACAddress property
            // returns null instead of the constructor's exception reaching the caller.
            try
            {
                _macAddress = new MACAddress(strMac);
            }
            catch(Exception)
            {
                _macAddress = null;
            }
        }

        private void PHSoftwareVersion(string value)
        {
            // Software version    : 9.00,
            TargetRMC.SoftwareVersion = value;
        }

        private void PHHostname(string value)
        {
            // xxx-rt-1
            _hostname = value;
        }

		private AlexScript GetScript()
		{
			AlexScript script = new AlexScript();
			// The no-terminal command is added before "show version", so it runs first.
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateCommand("show version"));

			return script;
		}

		public MACAddress MACAddress
		{
			get{ return _macAddress;}
		}

		public RMCModel RMCModel
		{
			get{ return _rmcModel;}
		}

        public string Hostname
        {
            get { return _hostname; }
        }
	}
}
