/*
 * Relays update and disconnect notifications from one connection tag to a list of registered
 * receivers, and ties that tag to an object. Receivers added or removed while a notification loop
 * runs are queued and applied after the loop, so the list is never changed during enumeration. A
 * disconnect also drops this connection from the global manager.
 */
using System.Collections;
using Tallelio.Guevara;

namespace Tallelio.Alex.Connection
{
	public class AlConnection : ConnectionTag.IEventReceiver
	{
		private Objects.AlexObject _target;
		private ConnectionTag _tag;

		private ArrayList _eventReceivers;
		private ArrayList _toBeAdded;
		private ArrayList _toBeRemoved;
		/// <summary>
		/// True only while a notification loop runs; Add and Remove read it under the same lock.
		/// </summary>
		private bool _traversing;

		public AlConnection(Objects.AlexObject target, ConnectionTag tag)
		{
			_eventReceivers = new ArrayList();
			
			_tag = tag;
			// Registers itself as the tag's receiver, so the tag's events arrive at OnUpdate and
			// OnDisconnect here.
			_tag.EventReceiver = this;

			_target = target;

			_toBeAdded = new ArrayList();
			_toBeRemoved = new ArrayList();
		}

		public Objects.AlexObject Target {
			get {
				return _target;
			}
		}
		public ConnectionTag ConnectionTag {
			get {
				return _tag;
			}
		}


		public void OnUpdate()
		{
			// The lock is re-entrant, so a receiver that registers or unregisters from inside its
			// callback on this thread reaches the queues rather than the list being enumerated.
			lock(_eventReceivers) {
				_traversing = true;
				foreach(ConnectionTag.IEventReceiver r in _eventReceivers) {
					r.OnUpdate();
				}
				_traversing = false;
				ModifyCollection();
			}
		}

		public void OnDisconnect()
		{
			lock(_eventReceivers) {
				_traversing = true;
				foreach(ConnectionTag.IEventReceiver r in _eventReceivers) {
					r.OnDisconnect();
				}
				_traversing = false;
				ModifyCollection();
				AlEnv.ConnectionManager.Remove(this);
			}
		}

		public void AddEventReceiver(ConnectionTag.IEventReceiver r)
		{
			lock(_eventReceivers) {
				if(_traversing) 
					_toBeAdded.Add(r);
				else
					_eventReceivers.Add(r);
			}
		}

		public void RemoveEventReceiver(ConnectionTag.IEventReceiver r)
		{
			lock(_eventReceivers) {
				if(_traversing) 
					_toBeRemoved.Add(r);
				else
					_eventReceivers.Remove(r);
			}
		}

		/// <summary>
		/// Runs with the lock held; removals are applied before additions, so a receiver queued in
		/// both lists during one loop stays registered.
		/// </summary>
		private void ModifyCollection()
		{
			if(_toBeRemoved.Count>0) {
				foreach(ConnectionTag.IEventReceiver r in _toBeRemoved) {
					_eventReceivers.Remove(r);
				}
				_toBeRemoved.Clear();
			}
			if(_toBeAdded.Count>0) {
				_eventReceivers.AddRange(_toBeAdded);
				_toBeAdded.Clear();
			}
		}
	}
}
