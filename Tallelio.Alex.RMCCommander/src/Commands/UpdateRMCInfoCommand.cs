/*
 * Refreshes stored RMC records from the devices. Exec replaces the per-target confirmation with a
 * single yes/no question, opens one database session and DAO kept in _dao, and calls
 * ProcessCommand for each RMC. ProcessData then copies the fetched hostname, versions and per-port
 * serial settings onto the RMC and saves it through _dao. The session is closed in a finally
 * block, and the RMC tree is refreshed only after every target has been handled.
 */
using System;
using System.Windows.Forms;
using System.Text;

using Crownwood.DotNetMagic.Docking;

using Tallelio;

using Tallelio.Alex;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands {
    /// <summary>
    /// RMCから情報を取得し、localのDBを更新します。
    /// </summary>
    internal class UpdateRMCInfoCommand : WithoutUIScriptCommand {
        public override AlMenuItem ConstructMenu() {
            AlMenuItem item = new AlMenuItem(this, "update-rmc-info");

            item.Text = CommanderEnv.Strings.GetString("Menu.UpdateRMCInfo");
			item.Order = 2210;
            return item;
        }
        
        public override void AdjustMenu(AlexObject[] target ,AlMenuItem menu) {
            menu.Enabled = target.Length > 0;
        }
        /// <summary>
        /// Set by Exec before any target is processed and read by ProcessData; it is usable only
        /// while Exec's session is open.
        /// </summary>
        IAlexDAO _dao;
        public override CommandResult Exec(AlexObject[] targets, string command_id) {
            // GetConfirmMessage ignores its argument, so passing null yields one question covering
            // all targets.
            string message = this.GetConfirmMessage(null);
            if(message != null){
                DialogResult ret = AlexUtil.AskUserYesNo(AlEnv.Frame, message);
                if(ret != DialogResult.Yes) {
                    return CommandResult.Cancelled;
                }
            }
            AlexDBSession session = null;
            try {
                session = AlexDB.CreateSession();
                _dao = AlexDB.CreateAlexDAO(session);
                // Every target must be an RMC: the foreach casts each element and throws
                // InvalidCastException otherwise.
                foreach(RMC rmc in targets){
                    ProcessCommand(rmc,command_id);
                }
            }finally {
                if(session != null) session.Close();
            }
            AlEnv.RMCTree.Refresh();
            return CommandResult.Succeeded;
        }

        protected override string GetConfirmMessage(RMC rmc) {
            return CommanderEnv.Strings.GetString("Message.UpdateRMCInfoCommand.Confirm");
        }

        protected override SyncScriptTaskWindow CreateTask(object data,RMC rmc) {
            return new RMCInfoGetTask((RMCInfoData)data,rmc);
        }
        protected override Object CreateDataObject(RMC rmc) {
            return new RMCInfoData(rmc.PortCount);
        }
        protected override void ProcessData(object data, RMC rmc) {
            RMCInfoData d = (RMCInfoData)data;
            // Example: a fetched hostname of "" on an RMC whose Name is also "" leaves Name blank,
            // so the next check sets it to the IP address text.
            if(d.Hostname.Length>0) {
                rmc.Name = d.Hostname;
            }
            if(rmc.Name.Length==0) {
                rmc.Name = rmc.IPAddress.ToString();
            }
            rmc.SoftwareVersion = d.SoftwareVersion;
            rmc.HardwareVersion = d.HardwareVersion;
            foreach(RMCPort port in rmc.Ports){
                // Port numbers are 1-based, so port 1 reads d.Ports[0].
                SerialConfigData.PortInfo info = d.Ports[port.PortNumber-1];
                port.TargetType = info.TargetType;
                port.Description = info.Description;
                port.Speed = info.Speed;
                port.Parity = info.Parity;
                port.FlowControl = info.FlowControl;
                port.StopBit = info.StopBit;
                port.CSize = info.CSize;
                port.UseType = info.UseType;
            }

            _dao.SaveRMC(rmc);
        }
    }
}
