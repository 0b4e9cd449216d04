namespace Tallelio.Alex.Objects
{
	/// <summary>
	/// Base of every tree object. ObjectID is the database key, -1 until the object is stored.
	/// Equality stays by reference (objects are Hashtable keys).
	/// </summary>
	public abstract class AlexObject {
		int _objectID = -1;

		public int ObjectID {
			get { return _objectID; }
			set { _objectID = value; }
		}

		public bool IsNewObject {
			get { return _objectID == -1; }
		}

		public abstract string ObjectName { get; }

		public abstract object ApplyVisitor(IAlexVisitor visitor);
	}

	public class TargetDevice : AlexObject {
		public override string ObjectName {
			get { return "TargetDevice"; }
		}

		public override object ApplyVisitor(IAlexVisitor visitor) {
			return visitor.TargetDevice(this);
		}
	}

	public class RMCTreeNodeState {
		public bool IsExpanded { get; set; }
		public int Position { get; set; }
	}
}
