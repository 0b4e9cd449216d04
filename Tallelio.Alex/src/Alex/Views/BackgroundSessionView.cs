/*
 * Copies the lines of a connection's terminal document into this view's own document.
 * SetConnection closes the most recent session and opens a new one. Each session records the
 * terminal's current line and, on every update notification, appends the lines finished since
 * then, adjusts the scroll bar and asks for a throttled repaint. NextDataIsAvailable tells
 * SmartInvalidate whether the latest connection has more data pending.
 */
using System.Collections;
using System.ComponentModel;

using Tallelio.Alex;
using Tallelio.Alex.Document;
using Tallelio.Alex.Connection;
using Tallelio.Guevara.Text;

namespace Tallelio.Alex.Views
{
	/// <summary>
	/// An ISingletonView that shows the behind scene session of GuevaraConnection.
	/// It sometimes show garbage characters which is corresponding to screen layout on screen.
	/// But you can read the text without it.
	/// </summary>
	public class BackgroundSessionView : AlTextView, IAlSingletonView
	{
		/// <summary>
		/// Sessions in the order they were opened; each new one is added only after the previous
		/// last one is closed, so only the last can still be connected.
		/// </summary>
		ArrayList _sessions;
		private System.ComponentModel.Container components = null;
		
		public BackgroundSessionView()
		{
            _sessions = new ArrayList();
			InitializeComponent();
		}

		public void SetConnection(AlConnection con){
			if(_sessions.Count>0){
				Session sess = (Session)_sessions[_sessions.Count-1];
				if(sess.Connected)
					sess.Close();
			}
			Session session = new Session(this);
			session.Open(con);
			_sessions.Add(session);
		}

		/// <summary>
		/// Closes the latest session and forgets all of them; lines already copied stay in the
		/// view's document.
		/// </summary>
		public void Clear(){
			if(_sessions.Count>0){
				Session sess = (Session)_sessions[_sessions.Count-1];
				if(sess.Connected)
					sess.Close();
			}
			_sessions.Clear();
		}

		/// <summary> 
		/// ég—p’†‚ÌƒŠƒ\[ƒX‚ÉŒãˆ—‚ðŽÀs‚µ‚Ü‚·B
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows ƒtƒH[ƒ€ ƒfƒUƒCƒi‚Å¶¬‚³‚ê‚½ƒR[ƒh 
		/// <summary>
		/// ƒfƒUƒCƒiƒTƒ|[ƒg‚É•K—v‚Èƒ\ƒbƒhB‚±‚Ìƒ\ƒbƒh‚Ì“à—e‚ð
		/// ƒR[ƒh ƒGƒfƒBƒ^‚Å•ÏX‚µ‚È‚¢‚Å‚­‚¾‚³‚¢B
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// BackgroundSessionView
			// 
			this.Name = "BackgroundSessionView";
        }
		#endregion

		protected override bool NextDataIsAvailable(){
			if(_sessions.Count==0)return false;
			Session sess = (Session)_sessions[_sessions.Count-1];
			return sess.Connected && sess.Connection.ConnectionTag.Connection.Available;
		}
		
		private class Session:Tallelio.Guevara.ConnectionTag.IEventReceiver{         
            BackgroundSessionView _container;		
            AlConnection			  _connection;
            int				 _startLineNumber;
		    int				 _checkedLineNumber;
			bool			  _disconnectedByServer;

			public Session(BackgroundSessionView c){
				_container = c;
                _disconnectedByServer = false;
			}
            public void Open(AlConnection con){
				_connection = con;
			 	_checkedLineNumber = con.ConnectionTag.Document.CurrentLineNumber;
				// The terminal's current line may still be changing, so copying starts from the
				// line after it.
				_startLineNumber=_checkedLineNumber+1;
				con.AddEventReceiver(this);
			}

			/// <summary>
			/// Copies any remaining finished lines before detaching, so Connected becomes false.
			/// </summary>
			public void Close(){
				Flush();
				_connection = null;
			}

			public bool Connected{
				get{return _connection!=null;}
			}

			public AlConnection Connection{
				get{return _connection;}
			}

			public void OnUpdate(){
				Flush();
			}
            
			void Flush(){
				if(_connection==null)return;
				int ln = _connection.ConnectionTag.Document.CurrentLineNumber-1;
				GLine l  = _connection.ConnectionTag.Document.FindLineOrNull(_checkedLineNumber+1);
				if(l==null)return; //both line does not exist
				lock(_container.Document){
					while(l.ID<=ln){
						_container.Document.AppendLine(l);
						_checkedLineNumber = l.ID;	
						l = l.NextLine;
					}
					_container.AdjustTransientScrollBar();
					_container.SmartInvalidate();
				}
			}

            /// <summary>
            /// Records that the server ended the session, then closes it in the same way as a local
            /// close.
            /// </summary>
            public void OnDisconnect(){
                _disconnectedByServer = true;
                Close();
            }
			
            public bool DisconnectedByServer{
                get{return _disconnectedByServer;}
            }
		}

		public string AlexViewName{get{return "background-session-view";}}
	}
}
