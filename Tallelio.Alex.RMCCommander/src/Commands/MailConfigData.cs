/*
 * Holds an RMC's mail settings: per-port values in a fixed-size array, plus global certification,
 * relay-host and mail-service flags. Each port is created with its index as its number, -1 limits
 * and None encryption. Clone makes a deep copy, so edits to the copy never reach the original.
 * MailPortUtil converts encryption values to and from the strings PGP, RES and -.
 */
using System;

namespace Tallelio.Alex.RMCCommander.Commands
{
    public class MailConfigData : ICloneable{
        PortInfo[] _ports = null;
        bool _isCertificationEnabled = false;
        bool _isRelayHostEnabled = false;
        string _relayHost = null;
        bool _isRunningMailService = false;

        /// <summary>
        /// The port number of each port equals its index. A count of zero gives an empty array, and
        /// a negative count makes the array allocation throw.
        /// </summary>
        public MailConfigData(int portCount) {
            _ports = new PortInfo[portCount];
            for(int i = 0; i < _ports.Length; i++) {
                _ports[i] = new PortInfo(i);
            }
        }
		
        /// <summary>
        /// Returns the array itself, so callers can change port fields in place; its length is
        /// fixed at construction.
        /// </summary>
        public PortInfo[] Ports{
            get {
                return _ports;
            }
        }
		
        public bool IsCertificationEnabled {
            get {
                return _isCertificationEnabled;
            }
            set {
                _isCertificationEnabled = value;
            }
        }
        
        public bool IsRelayHostEnabled {
            get {
                return _isRelayHostEnabled;
            }
            set {
                _isRelayHostEnabled = value;
            }
        }
        
        public string RelayHost {
            get {
                return _relayHost;
            }
            set {
                _relayHost = value;
            }
        }
		
        public bool IsRunningMailService {
            get {
                return _isRunningMailService;
            }
            set {
                _isRunningMailService = value;
            }
        }
        
        public object Clone() {
            // The constructor fills placeholder ports, and each one is then replaced by a clone of
            // the matching source port.
            MailConfigData data = new MailConfigData(this.Ports.Length);
            for(int i = 0; i < data.Ports.Length; i++) {
                data.Ports[i] = (PortInfo) this.Ports[i].Clone();
            }
            data.IsCertificationEnabled = this.IsCertificationEnabled;
            data.IsRelayHostEnabled = this.IsRelayHostEnabled;
            // Gives the copy its own string instance, and a null host stays null.
            data.RelayHost = this.RelayHost == null ? null : string.Copy(this.RelayHost);
            data.IsRunningMailService = this.IsRunningMailService;
            return data;
        }

        public class PortInfo :ICloneable{
            int _portNumber;
            string _toAddress;
            string _errorAddress;
            int _maxNumOfChar;
            int _maxNumOfLine;
            int _inactivityTimer;
            MailPortConstants.Encryption _encryption;
            /// <summary>
            /// Used only by Clone, which sets every field right after.
            /// </summary>
            private PortInfo() {
            }
				
            public PortInfo(int portNumber) {
                _portNumber = portNumber;
                _toAddress = null;
                _errorAddress = null;
                // -1 marks a limit that hasn't been set, as opposed to a real value read from the
                // device.
                _maxNumOfChar = -1;
                _maxNumOfLine = -1;
                _inactivityTimer = -1;
                _encryption = MailPortConstants.Encryption.None;
            }

            public int PortNumber {
                get {
                    return _portNumber;
                }
                set {
                    _portNumber = value;
                }
            }
            
            public string ToAddress {
                get {
                    return _toAddress;
                }
                set {
                    _toAddress = value;
                }
            }

            public string ErrorAddress {
                get {
                    return _errorAddress;
                }
                set {
                    _errorAddress = value;
                }
            }
		    
            public int MaxNumOfChar {
                get {
                    return _maxNumOfChar;
                }
                set {
                    _maxNumOfChar = value;
                }
            }

            public int MaxNumOfLine {
                get {
                    return _maxNumOfLine;
                }
                set {
                    _maxNumOfLine = value;
                }
            }

            public int InactivityTimer {
                get {
                    return _inactivityTimer;
                }
                set {
                    _inactivityTimer = value;
                }
            }

            public MailPortConstants.Encryption Encryption {
                get {
                    return _encryption;
                }
                set {
                    _encryption = value;
                }
            }
			
            /// <summary>
            /// Copies every field; the strings are shared, but because strings are immutable
            /// neither copy can change the other's.
            /// </summary>
            public object Clone() {
                PortInfo info = new PortInfo();
                info.PortNumber = this.PortNumber;
                info.ToAddress = this.ToAddress;
                info.ErrorAddress = this.ErrorAddress;
                info.MaxNumOfChar = this.MaxNumOfChar;
                info.MaxNumOfLine = this.MaxNumOfLine;
                info.InactivityTimer = this.InactivityTimer;
                info.Encryption = this.Encryption;
                return info;
            }
        }
    }
    
    public class MailPortConstants {
        public enum Encryption {
            None,
            PGP,
            RES
        }
    }

    public class MailPortUtil {
        /// <summary>
        /// PGP and RES get their names, and None or any other value gives "-", which
        /// StringToEncryption maps back to None.
        /// </summary>
        public static string EncryptionToString(MailPortConstants.Encryption encryption) {
            if(encryption == MailPortConstants.Encryption.PGP)return "PGP";
            if(encryption == MailPortConstants.Encryption.RES)return "RES";
            return "-";
        }
	
        /// <summary>
        /// Uses an exact, case-sensitive match, so "pgp", null or any other string throws
        /// ArgumentException.
        /// </summary>
        public static MailPortConstants.Encryption StringToEncryption(string encryption) {
            if(encryption == "PGP")return MailPortConstants.Encryption.PGP;
            if(encryption == "RES")return MailPortConstants.Encryption.RES;
            if(encryption == "-")return MailPortConstants.Encryption.None;
            throw new ArgumentException("unexpected Encryption");
        }
    }
}
