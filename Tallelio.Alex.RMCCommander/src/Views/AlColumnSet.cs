/*
 * Holds column layouts keyed by enum values, one for serial port properties and one for RMC
 * properties. AlColumnSet keeps an ordered ArrayList of AlColumn entries, each pairing an enum
 * value with a width. FindColumn and Targets read that list through each column's Target. The two
 * concrete sets add header widths, a default layout in Init and a deep Clone, and each expects
 * every entry to be its own column type.
 */
using System;
using System.Collections;

namespace Tallelio.Alex.RMCCommander.Views {
    /// <summary>
	/// 各Columnの設定が入ります。
	/// </summary>
	public abstract class AlColumn : ICloneable {
		protected int _width;

        /// <summary>
        /// The boxed enum value of the property this column shows; FindColumn compares it and
        /// Targets collects it.
        /// </summary>
        public abstract Enum Target {get;}

		protected AlColumn(int width){
			_width = width;
		}

        public int Width {
			get{return _width;}
			set{_width=value;}
		}

		public abstract object Clone();
    }

    /// <summary>
    /// カスタムビューカラムのコレクションクラス
    /// </summary>
    public abstract class AlColumnSet  : ICloneable {
        /// <summary>
        /// Entries keep insertion order, which is the order Targets and the name and width helpers
        /// report.
        /// </summary>
        protected ArrayList _data;

        public AlColumnSet() {
            _data = new ArrayList();
        }

        public int Count {get{return _data.Count;}}
        
        public IEnumerable Columns {get{return _data;}}

        /// <summary>
        /// Nothing is checked here: a second column for the same value is appended, and FindColumn
        /// then returns only the first. Subclass Clone casts every entry to its own column type, so
        /// mixed types make it throw.
        /// </summary>
        public void Add(AlColumn col) {
            _data.Add(col);
        }

        public void Clear() {
            _data.Clear();
        }

        /// <summary>
        /// 指定された値を持っているAlColumnを返します。
        /// </summary>
        /// <param name="value"></param>
        /// <returns>指定されたプロパティを持っているカラム。なければnull</returns>
        public AlColumn FindColumn(Enum value) {
            foreach(AlColumn c in _data) {
                // Compares underlying integer values, not enum types, so members of two different
                // enums with the same number match. An underlying value outside the Int32 range
                // makes Convert throw OverflowException.
                if(Convert.ToInt32(c.Target)==Convert.ToInt32(value)) {
                    return c;
                }
            }
            return null;
        }

        public Enum[] Targets {
            get {
                ArrayList list = new ArrayList();
                foreach(AlColumn c in _data) {
                        list.Add(c.Target);
                }
                // Builds a new array on each call, in column order; an empty set gives an empty
                // array.
                return (Enum[])list.ToArray(typeof(Enum));
            }
        }

        public abstract AlColumn CreateColumn(Enum value,int width);

        public abstract object Clone();
    }

    public class SerialPortColumn : AlColumn {
		private SerialPortProperty _property;
		public SerialPortColumn(SerialPortProperty prop,int width):base(width){
			_property = prop;
		}

		public SerialPortProperty Property {
			get{return _property;}
			set{_property = value;}
		}

        public override Enum Target {get{return _property;}}

		/// <summary>
		/// Builds a separate column, so later changes to the copy's width or property leave this
		/// one untouched.
		/// </summary>
		public override object Clone() {
            return new SerialPortColumn(_property,_width);
        }
	}

    public class SerialPortColumnSet : AlColumnSet {
        private int _nameHeaderWidth;
        private int _portHeaderWidth;
		public int NameHeaderWidth {
			get{return _nameHeaderWidth;}
			set{_nameHeaderWidth = value;}
		}
		public int PortHeaderWidth {
			get{return _portHeaderWidth;}
			set{_portHeaderWidth = value;}
		}

        public override AlColumn CreateColumn(Enum value,int width) {
            return new SerialPortColumn((SerialPortProperty)value,width);
        }

        public void Init() {
            // Clears first, so calling Init again resets a customised layout instead of appending
            // to it.
            _data.Clear();
            // Defaults: name header 120 and port header 60, then BoudRate, Parity, DataSize,
            // TargetType and Description columns, each 120 wide.
            _nameHeaderWidth = 120;
			_portHeaderWidth = 60;
            Add(new SerialPortColumn(SerialPortProperty.BoudRate,120));
            Add(new SerialPortColumn(SerialPortProperty.Parity,120));
            Add(new SerialPortColumn(SerialPortProperty.DataSize,120));
            Add(new SerialPortColumn(SerialPortProperty.TargetType,120));
            Add(new SerialPortColumn(SerialPortProperty.Description,120));
        }

        public override object Clone() {
            SerialPortColumnSet ret = new SerialPortColumnSet();
            ret.NameHeaderWidth = _nameHeaderWidth;
			ret.PortHeaderWidth = _portHeaderWidth;
            // Each column is cloned, so the copy can be edited without changing this set; the
            // foreach cast throws if an entry is not a SerialPortColumn.
            foreach(SerialPortColumn c in _data){
                ret.Add((SerialPortColumn)c.Clone());
            }
            return ret;
        }

        /// <summary>
        /// Returns enum member names in column order; entry i lines up with entry i of
        /// GetCustomColumnWidths.
        /// </summary>
        private string[] GetCustomColumnNames() {
            string[] ret = new string[_data.Count];
            for(int i=0;i<_data.Count;i++) {
                SerialPortColumn col = (SerialPortColumn)_data[i];
                ret[i] = col.Property.ToString();
            }
            return ret;
        }

        private string[] GetCustomColumnWidths() {
            string[] ret = new string[_data.Count];
            for(int i=0;i<_data.Count;i++) {
                SerialPortColumn col = (SerialPortColumn)_data[i];
                ret[i] = col.Width.ToString();
            }
            return ret;
        }
    }

    public class RMCColumn : AlColumn {
		private RMCProperty _property;
		public RMCColumn(RMCProperty prop,int width):base(width){
			_property = prop;
		}

		public RMCProperty Property {
			get{return _property;}
			set{_property = value;}
		}

        public override Enum Target {get{return _property;}}

		public override object Clone() {
            return new RMCColumn(_property,_width);
        }
	}

    public class RMCColumnSet : AlColumnSet {
        private int _nameHeaderWidth;
		public int NameHeaderWidth {
			get{return _nameHeaderWidth;}
			set{_nameHeaderWidth = value;}
		}

        public override AlColumn CreateColumn(Enum value,int width) {
            return new RMCColumn((RMCProperty)value,width);
        }

        /// <summary>
        /// Resets to a 120-wide name header and Model and Address columns of 120 each.
        /// </summary>
        public void Init() {
            _data.Clear();
            _nameHeaderWidth = 120;
            Add(new RMCColumn(RMCProperty.Model,120));
            Add(new RMCColumn(RMCProperty.Address,120));
        }

        public override object Clone() {
            RMCColumnSet ret = new RMCColumnSet();
            ret.NameHeaderWidth = _nameHeaderWidth;
            // A deep copy as in SerialPortColumnSet.Clone, carrying over only the name header
            // width.
            foreach(RMCColumn c in _data){
                ret.Add((RMCColumn)c.Clone());
            }
            return ret;
        }

        private string[] GetCustomColumnNames() {
            string[] ret = new string[_data.Count];
            for(int i=0;i<_data.Count;i++) {
                RMCColumn col = (RMCColumn)_data[i];
                ret[i] = col.Property.ToString();
            }
            return ret;
        }

        private string[] GetCustomColumnWidths() {
            string[] ret = new string[_data.Count];
            for(int i=0;i<_data.Count;i++) {
                RMCColumn col = (RMCColumn)_data[i];
                ret[i] = col.Width.ToString();
            }
            return ret;
        }
    }
}
