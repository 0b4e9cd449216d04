/*
 * Holds lines in append order and maps absolute line IDs to list positions through _firstLineID,
 * which lets AlLine find its neighbours by ID.
 */
using System;
using System.Collections;
using Tallelio.Guevara.Text;

namespace Tallelio.Alex.Document
{
	public class AlDocument
	{
		//AlLineを保存するコレクション
		private ArrayList _data;

		//表示に使われている最上行
		private int _topLineID;
		
		//最上行のID
		private int _firstLineID;

		//最下行のID  _firstLineIDの0スタートに対して-1スタート
		private int _lastLineID;

		public bool IsEmpty { get{return _data.Count==0;} }

		/// <summary>
		/// No bounds check is done, so an ID outside the stored range throws from the list;
		/// GetLineAtOrNull returns null instead.
		/// </summary>
		public AlLine GetLineAt(int id) {return (AlLine)_data[id-_firstLineID];}
		
		public AlLine GetLineAtOrNull(int id) {return id<_firstLineID || id>_lastLineID ? null : (AlLine)_data[id-_firstLineID] ;}

		public AlLine FirstLine{get{return (AlLine)_data[0];}}
		public AlLine LastLine{get{return GetLineAt(_lastLineID);}}
		public AlLine TopLine{get{return GetLineAt(_topLineID);}}

		/// <summary>
		/// Clamps to the last ID; on an empty document that value is -1.
		/// </summary>
		public void SetTopLineID(int id){_topLineID = Math.Min(id, _lastLineID);}
		
		public AlDocument()
		{
			_data = new ArrayList();
			_lastLineID = -1;
			_firstLineID = 0;
		}

		public void AppendLine(GLine text)
		{
			// IDs come from pre-increment starting at -1, so the first line gets 0 and each later
			// line gets one more. Each ID matches the list index while _firstLineID is 0.
			AlLine l = new AlLine(this, text, ++_lastLineID);
			_data.Add(l);
		}
	}
}
