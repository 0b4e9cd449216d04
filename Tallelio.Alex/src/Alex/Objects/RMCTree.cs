/*
 * Keeps a flat list of RMC objects and a separate list of listeners. RMCs can be looked up by
 * trimmed name or by MAC value. Refresh tells each listener that the tree was updated.
 * DefaultVisitor walks from the tree to each child and from each RMC to its ports, and subclasses
 * override only the steps they need.
 */
using System.Collections;
using Tallelio.Alex.Net;

namespace Tallelio.Alex.Objects
{
	/// <summary>
	/// The root holding every RMC. AddChild/RemoveChild are silent; Refresh only notifies the
	/// listeners (it never reloads).
	/// </summary>
	public class RMCTree : AlexObject {
		ArrayList _children = new ArrayList();
		ArrayList _listeners = new ArrayList();

		public IEnumerable Children {
			get { return _children; }
		}

		public void AddChild(RMC rmc) {
			// There is no duplicate check: adding the same RMC twice stores it twice, and
			// RemoveChild then removes only the first occurrence.
			_children.Add(rmc);
		}

		public void RemoveChild(RMC rmc) {
			_children.Remove(rmc);
		}

		public RMC FindRMC(string name) {
			foreach (RMC rmc in _children) {
				// Both sides are trimmed, so " R1 " matches "R1", and the first match in insertion
				// order wins. A null name throws only once an RMC with a non-null Name is reached.
				if (rmc.Name != null && rmc.Name.Trim() == name.Trim())
					return rmc;
			}
			return null;
		}

		public RMC FindRMC(MACAddress mac) {
			if (mac == null)
				return null;
			foreach (RMC rmc in _children) {
				// Matches on LongVal, so two different MACAddress instances holding the same value
				// are equal here.
				if (rmc.MAC != null && rmc.MAC.LongVal == mac.LongVal)
					return rmc;
			}
			return null;
		}

		public void AddEventListener(IAlObjectListener listener) {
			_listeners.Add(listener);
		}

		public void RemoveEventListener(IAlObjectListener listener) {
			_listeners.Remove(listener);
		}

		public void Refresh() {
			// Iterates over a copy, so a listener may add or remove listeners inside Updated
			// without breaking the loop.
			foreach (IAlObjectListener listener in (ArrayList)_listeners.Clone())
				listener.Updated(this);
		}

		public override string ObjectName {
			get { return "RouteMagic Controller"; }
		}

		public override object ApplyVisitor(IAlexVisitor visitor) {
			return visitor.RMCTree(this);
		}
	}

	/// <summary>
	/// Walks the tree: the tree visits its RMCs, an RMC its ports; everything returns null.
	/// </summary>
	public class DefaultVisitor : IAlexVisitor {
		public virtual object RMCTree(RMCTree target) {
			// Which visitor method runs for each child depends on that child's ApplyVisitor; the
			// values it returns are discarded.
			foreach (AlexObject child in target.Children)
				child.ApplyVisitor(this);
			return null;
		}

		public virtual object RMC(RMC target) {
			foreach (RMCPort port in target.Ports)
				port.ApplyVisitor(this);
			return null;
		}

		public virtual object RMCPort(RMCPort target) {
			return null;
		}

		public virtual object TargetDevice(TargetDevice target) {
			return null;
		}
	}
}
