/*
 * Provides C-style growable arrays of longs, of geoFPoint coordinates and of geoFPointArray lists,
 * each kept as a buffer plus a count of used slots and handled through static functions. The usual
 * order is _New (which calls _Initialize, which calls _Alloc for positive sizes), then _Add,
 * _InsertAt, _RemoveAt and _RemoveAll, then _Delete (through _Finalize and _Free), which also sets
 * the caller's reference to null. Adding to a full buffer builds a larger one, 50 slots bigger for
 * longs and points and 10 bigger for point arrays, and moves the old entries across. The
 * int-returning functions give 1 for success and 0 for a failed allocation. A null target or an
 * out-of-range insert also returns 1 without changes.
 */
namespace ScanCanvas.Figure.UnionDivide
{
	/// <summary>
	/// geoPointArray.cs
	/// </summary>

	public static class geoPointArray
	{
		//-----------------------------------------
		//  int型の配列クラス
		//-----------------------------------------
		public class geoLongArray
		{
			/// <summary>
			/// Only the first nLong entries are live; the rest of the buffer is spare capacity.
			/// </summary>
			public long[] pLong;				//  18211028 変更

			public int nLong;
			/// <summary>
			/// Capacity is read from the buffer length, so it follows any replacement of pLong and
			/// is 0 while pLong is null.
			/// </summary>
			public int nAlloc {
				get {
					if (pLong != null) {
						return pLong.Length;
					}
					return 0;
				}
			}

		}

		//-----------------------------------------
		//  座標点の配列クラス
		//-----------------------------------------
		public class geoFPointArray
		{
			public geoFPoint[] pFPoint;
			public int nFPoint;
			/// <summary>
			/// Unlike geoLongArray, capacity is a stored field, so the routines that swap pFPoint
			/// set nAlloc alongside it.
			/// </summary>
			public int nAlloc;			//  18211028 変更
			/// <summary>
			/// _Alloc and _Initialize set this to 1; resizing and removing leave it unchanged.
			/// </summary>
			public int bClosed;			//  クローズを判別 0 = Open  1 = Close

			/// <summary>
			/// Copies the whole buffer slot by slot through geoFPoint.Clone, including spare slots
			/// beyond nFPoint; a null buffer stays null in the copy.
			/// </summary>
			internal geoFPointArray Clone()
			{
				geoFPointArray ret = new geoFPointArray();
				if (this.pFPoint != null)
				{
					ret.pFPoint = new geoFPoint[this.pFPoint.Length];
					for (int i = 0; i < this.pFPoint.Length; i++)
					{
						ret.pFPoint[i] = this.pFPoint[i].Clone();
					}
				}
				ret.nFPoint = this.nFPoint;
				ret.nAlloc = this.nAlloc;
				ret.bClosed = this.bClosed;
				return ret;
			}
		}

		//-----------------------------------------
		//  座標点の配列の配列クラス
		//-----------------------------------------
		public class geoFPointArrayArray
		{
			public geoFPointArray[] pFPointArray;
			public int nFPointArray;
			/// <summary>
			/// The slots of pFPointArray start as null, and only the first nFPointArray of them
			/// hold arrays.
			/// </summary>
			public int nAlloc;			//  18211028 変更
		}

		//--------------------------------------------
		//  エラー値の定義
		//--------------------------------------------
		public enum eARRAY_ERR {
			ARRAY_ERR_NO_ERR = 0,						/* 正常				*/
			ARRAY_ERR_MALLOC_ERR = 1,					/* ﾒﾓﾘ不足			*/
			ARRAY_ERR_OTHER_ERR = 2,						/* その他のｴﾗｰ		*/
		};

		public static eARRAY_ERR g_array_err_value;			//  エラー値

		//--------------------------------------------
		//  Longの配列の生成・破棄
		//--------------------------------------------
		public static int geoLongArray_Alloc(ref geoLongArray pLongs, int nAlloc)			//  18211028 変更
		{
			if (pLongs == null) return 1;

			// A zero size leaves pLong null, so the next _Add takes its first-allocation branch
			// and creates 50 slots.
			if (nAlloc == 0) {
				pLongs.nLong = 0;
				pLongs.pLong = null;
				return 1;
			}

			//  メモリ確保
			pLongs.nLong = 0;
			// Any previous contents are dropped, not copied; growing while keeping entries goes
			// through _Add or _InsertAt.
			pLongs.pLong = new long[nAlloc];							//  18211028 変更

			return 1;
		}

		public static void geoLongArray_Free(ref geoLongArray pLongs)
		{
			if (pLongs == null) return;

			//  メモリ解放
			if (pLongs.pLong != null)
			{
				pLongs.pLong = null;
			}

			pLongs.nLong = 0;
		}

		/// <summary>
		/// Only positive sizes reach _Alloc; zero or negative sizes give an empty array with a null
		/// buffer, so a negative size never reaches the array constructor.
		/// </summary>
		public static int geoLongArray_Initialize(ref geoLongArray pLongs, int nAlloc)
		{
			if (pLongs == null) return 1;

			//  初期化
			if (nAlloc > 0)
			{
				return geoLongArray_Alloc(ref pLongs, nAlloc);
			}

			pLongs.nLong = 0;
			pLongs.pLong = null;

			return 1;
		}

		public static void geoLongArray_Finalize(ref geoLongArray pLongs)
		{
			if (pLongs == null) return;

			//  解放
			geoLongArray_Free(ref pLongs);
		}

		public static geoLongArray geoLongArray_New(int nAlloc)
		{
			geoLongArray pLongs = new geoLongArray();
			if(pLongs == null) return null;

			int result = geoLongArray_Initialize(ref pLongs, nAlloc);
			if (result == 0) return null;

			return pLongs;
		}

		/// <summary>
		/// Passing by ref lets this set the caller's own variable to null after freeing.
		/// </summary>
		public static void geoLongArray_Delete(ref geoLongArray pLongs)
		{
			if (pLongs == null) return;

			geoLongArray_Finalize(ref pLongs);
			pLongs = null;
		}

		/// <summary>
		/// Only the count is reset; the buffer and its capacity are kept for reuse.
		/// </summary>
		public static void geoLongArray_RemoveAll(ref geoLongArray pLongs)
		{
			if (pLongs == null) return;

			pLongs.nLong = 0;
		}

		public static void geoLongArray_RemoveAt(ref geoLongArray pLongs, int iDel)
		{
			if (pLongs == null) return;
			// Indexes at or past nLong are ignored. Later entries shift down one slot, e.g.
			// [5,7,9] with iDel 0 becomes [7,9] with nLong 2.
			if (iDel >= pLongs.nLong)
			{
				return;
			}

			for (int i = iDel + 1; i < pLongs.nLong; ++i)
			{
				pLongs.pLong[i - 1] = pLongs.pLong[i];
			}

			pLongs.nLong--;
		}

		public static int geoLongArray_InsertAt(ref geoLongArray pLongs, int iIns, long l)
		{
			if (pLongs == null) return 1;
			// iIns may equal nLong, which appends; anything larger is ignored and still returns 1.
			if (iIns > pLongs.nLong) {
				return 1;
			}
			// When full, a buffer 50 slots larger is built with a one-slot gap at iIns: the head
			// is copied in place and the tail one slot to the right. E.g. full [a,b] with capacity
			// 2 and x inserted at 1 gives a 52-slot buffer [a,_,b], then [a,x,b] with nLong 3.
			if (pLongs.nLong >= pLongs.nAlloc)
			{
				geoLongArray pLongTmp = new geoLongArray();
				if (geoLongArray_Alloc(ref pLongTmp, pLongs.nAlloc + 50) == 0)			//  18211028 変更
				{
					return 0;
				}
				for (int i = 0; i < iIns; ++i)
				{
                    pLongTmp.pLong[i] = pLongs.pLong[i];
				}
				for (int i = iIns; i < pLongs.nLong; ++i)
				{
                    pLongTmp.pLong[i + 1] = pLongs.pLong[i];
				}
				pLongs.pLong = null;
                pLongs.pLong = pLongTmp.pLong;
			}
			else
			{
				// Shifting from the end backwards moves each entry before its slot is overwritten;
				// a forward loop would copy one value over the whole tail.
				for (int i = pLongs.nLong-1; i >= iIns; --i)
				{
					pLongs.pLong[i + 1] = pLongs.pLong[i];
				}
			}
			pLongs.pLong[iIns] = l;
			pLongs.nLong++;

			return 1;
		}

		/// <summary>
		/// The int argument is widened to long when stored. The first add on a null buffer
		/// allocates 50 slots, and a full buffer grows by 50: e.g. 50 entries in 50 slots become
		/// 100 slots with the new value at index 50.
		/// </summary>
		public static int geoLongArray_Add(ref geoLongArray pLongs, int l)
		{
			if (pLongs == null) return 1;

			if (pLongs.pLong == null)
			{
				if (geoLongArray_Alloc(ref pLongs, 50) == 0)			//  18211028 変更
				{
					return 0;
				}
				if (pLongs.pLong == null)
				{
					return 0;
				}
			}
			else if (pLongs.nLong >= pLongs.nAlloc)
			{
				geoLongArray pLongTmp = new geoLongArray();
				if (geoLongArray_Alloc(ref pLongTmp, pLongs.nAlloc + 50) == 0)			//  18211028
				{
					return 0;
				}
				for (int i = 0; i < pLongs.nAlloc; ++i)
				{
                    pLongTmp.pLong[i] = pLongs.pLong[i];
				}
				pLongs.pLong = null;
                pLongs.pLong = pLongTmp.pLong;
			}
			pLongs.pLong[pLongs.nLong] = l;
			pLongs.nLong++;

			return 1;
		}

		//--------------------------------------------
		//  座標値の配列の生成・破棄
		//--------------------------------------------
		public static int geoFPointArray_Alloc(ref geoFPointArray pPoints, int nAlloc)
		{
			if (pPoints == null) return 1;

			// A zero size gives a non-null empty buffer, unlike the long version, and still marks
			// the array closed.
			if (nAlloc == 0) {
				pPoints.nAlloc = 0;
				pPoints.nFPoint = 0;
				pPoints.pFPoint = new geoFPoint[0];
				pPoints.bClosed = 1;
				return 1;
			}

			//  メモリ確保
			pPoints.nAlloc = nAlloc;
			pPoints.nFPoint = 0;
			pPoints.pFPoint = new geoFPoint[nAlloc];

			// Every slot gets its own new geoFPoint, so spare slots are never null.
			for (int i = 0; i < nAlloc; ++i)
			{
				pPoints.pFPoint[i] = new geoFPoint();
			}

			pPoints.bClosed = 1;
			if (pPoints.pFPoint == null)
			{
				return 0;
			}

			return 1;
		}

		/// <summary>
		/// Resizes to exactly nAlloc and keeps the first min(nFPoint, nAlloc) points, e.g. 120
		/// points resized to 100 keep the first 100. The same point objects move across without
		/// cloning. bClosed is kept because only the temporary array is freshly allocated.
		/// </summary>
		public static int geoFPointArray_Realloc(ref geoFPointArray pPoints, int nAlloc)
		{
			geoFPointArray pPointsTmp = new geoFPointArray();
			if (pPoints == null) return 1;

			//  メモリ確保
			if (geoFPointArray_Alloc(ref pPointsTmp, nAlloc) == 0)
			{
				return 0;
			}

			//  データコピー
			if (pPoints.nFPoint < nAlloc)
			{
				pPointsTmp.nFPoint = pPoints.nFPoint;
			}
			else
			{
				pPointsTmp.nFPoint = nAlloc;
			}

			for (int i = 0; i < pPointsTmp.nFPoint; ++i)
			{
				pPointsTmp.pFPoint[i] = pPoints.pFPoint[i];
			}

			//  メモリ解放
			pPoints.pFPoint = null;

			pPoints.nFPoint = pPointsTmp.nFPoint;
			pPoints.nAlloc = pPointsTmp.nAlloc;
			pPoints.pFPoint = pPointsTmp.pFPoint;

			return 1;
		}

		/// <summary>
		/// A non-null buffer is replaced with an empty one rather than null, so a later _Add sees
		/// nAlloc 0 and grows through its full-buffer branch; a buffer that was null stays null.
		/// </summary>
		public static void geoFPointArray_Free(ref geoFPointArray pPoints)
		{
			if (pPoints == null) return;

			//  メモリ解放
			if (pPoints.pFPoint != null)
			{
				pPoints.pFPoint = new geoFPoint[0];
			}

			pPoints.nFPoint = 0;
			pPoints.nAlloc = 0;
		}

		public static int geoFPointArray_Initialize(ref geoFPointArray pPoints, int nAlloc)
		{
			if (pPoints == null) return 1;

			//  初期化
			if (nAlloc > 0)
			{
				return geoFPointArray_Alloc(ref pPoints, nAlloc);
			}

			// Zero or negative sizes give an empty, closed array instead of calling _Alloc.
			pPoints.nAlloc = 0;
			pPoints.nFPoint = 0;
			pPoints.pFPoint = new geoFPoint[0];
			pPoints.bClosed = 1;

			return 1;
		}

		public static void geoFPointArray_Finalize(ref geoFPointArray pPoints)
		{
			if (pPoints == null) return;

			//  解放
			geoFPointArray_Free(ref pPoints);
		}

		public static geoFPointArray geoFPointArray_New(int nAlloc)
		{
			geoFPointArray pPoints = new geoFPointArray();
			if (pPoints == null) return null;

			int result = geoFPointArray_Initialize(ref pPoints, nAlloc);

			return pPoints;
		}

		public static void geoFPointArray_Delete(ref geoFPointArray pPoints)
		{
			if (pPoints == null) return;

			geoFPointArray_Finalize(ref pPoints);
			pPoints = null;
		}

		/// <summary>
		/// Only the count is reset; the old points stay in the buffer until they are overwritten.
		/// </summary>
		public static void geoFPointArray_RemoveAll(ref geoFPointArray pPoints)
		{
			if (pPoints == null) return;

			pPoints.nFPoint = 0;
		}

		public static void geoFPointArray_RemoveAt(ref geoFPointArray pPoints, int iDel)
		{
			if (pPoints == null) return;

			// Indexes at or past nFPoint are ignored, and later points shift down one slot, as in
			// the long version.
			if (iDel >= pPoints.nFPoint)
			{
				return;
			}

			for (int i = iDel + 1; i < pPoints.nFPoint; ++i)
			{
				pPoints.pFPoint[i - 1] = pPoints.pFPoint[i];
			}

			pPoints.nFPoint--;
		}

		public static int geoFPointArray_InsertAt(ref geoFPointArray pPoints, int iIns, geoFPoint pPoint)
		{
			if (pPoints == null) return 1;
			if (iIns > pPoints.nFPoint)
			{
				return 1;
			}
			// Grows by 50 when full and leaves a gap at iIns, as in the long version; the new
			// buffer's spare slots hold fresh points from _Alloc.
			if (pPoints.nFPoint >= pPoints.nAlloc)
			{
				geoFPointArray pPointsTmp = new geoFPointArray();
				if (geoFPointArray_Alloc(ref pPointsTmp, pPoints.nAlloc + 50) == 0)
				{
					return 0;
				}
				for (int i = 0; i < iIns; ++i)
				{
					pPointsTmp.pFPoint[i] = pPoints.pFPoint[i];
				}
				for (int i = iIns; i < pPoints.nFPoint; ++i)
				{
					pPointsTmp.pFPoint[i + 1] = pPoints.pFPoint[i];
				}
				pPoints.pFPoint = null;

				pPoints.nAlloc = pPointsTmp.nAlloc;
				pPoints.pFPoint = pPointsTmp.pFPoint;
			}
			else
			{
				for (int i = pPoints.nFPoint-1; i >= iIns; --i)
				{
					pPoints.pFPoint[i + 1] = pPoints.pFPoint[i];
				}
			}
			// The array stores pPoint.Clone(), not the caller's reference.
			pPoints.pFPoint[iIns] = pPoint.Clone();
			pPoints.nFPoint++;

			return 1;
		}

		/// <summary>
		/// A null buffer is given 50 slots through _Alloc, which also resets bClosed to 1. A full
		/// buffer grows by 50, and only the old slots are copied, so the rest keep the fresh points
		/// from _Alloc.
		/// </summary>
		public static int geoFPointArray_Add(ref geoFPointArray pPoints, geoFPoint pPoint)
		{
			if (pPoints == null) return 1;

			if (pPoints.pFPoint == null)
			{
				if (geoFPointArray_Alloc(ref pPoints, 50) == 0)
				{
					return 0;
				}
				if (pPoints.pFPoint == null)
				{
					return 0;
				}
			}
			else if (pPoints.nFPoint >= pPoints.nAlloc)
			{
				geoFPointArray pPointsTmp = new geoFPointArray();
				if (geoFPointArray_Alloc(ref pPointsTmp, pPoints.nAlloc + 50) == 0)
				{
					return 0;
				}
				for (int i = 0; i < pPoints.nAlloc; ++i)
				{
					pPointsTmp.pFPoint[i] = pPoints.pFPoint[i];
				}
				pPoints.pFPoint = null;

				pPoints.nAlloc = pPointsTmp.nAlloc;
				pPoints.pFPoint = pPointsTmp.pFPoint;
			}
			pPoints.pFPoint[pPoints.nFPoint] = pPoint.Clone();
			pPoints.nFPoint++;

			return 1;
		}

		//--------------------------------------------
		//  座標値の配列の配列の生成・破棄
		//--------------------------------------------
		public static int geoFPointArrayArray_Alloc(ref geoFPointArrayArray pPointsArray, int nAlloc)
		{
			if (pPointsArray == null) return 1;

			// Unlike the point version, new slots here stay null and there is no closed flag;
			// growth steps are 10.
			if (nAlloc == 0) {
				pPointsArray.nAlloc = 0;
				pPointsArray.nFPointArray = 0;
				pPointsArray.pFPointArray = new geoFPointArray[0];
				return 1;
			}

			//  メモリ確保
			pPointsArray.nAlloc = nAlloc;
			pPointsArray.nFPointArray = 0;
			pPointsArray.pFPointArray = new geoFPointArray[nAlloc];
			if (pPointsArray.pFPointArray == null)
			{
				return 0;
			}

			return 1;
		}

		public static void geoFPointArrayArray_Free(ref geoFPointArrayArray pPointsArray)
		{
			if (pPointsArray == null) return;

			//  メモリ解放
			if (pPointsArray.pFPointArray != null)
			{
				// As in the point version, the buffer becomes empty rather than null, so _Add then
				// grows through its full branch to 10 slots.
				pPointsArray.pFPointArray = new geoFPointArray[0];
			}

			pPointsArray.nFPointArray = 0;
			pPointsArray.nAlloc = 0;
		}

		public static int geoFPointArrayArray_Initialize(ref geoFPointArrayArray pPointsArray, int nAlloc)
		{
			if (pPointsArray == null) return 1;

			//  初期化
			if (nAlloc > 0)
			{
				return geoFPointArrayArray_Alloc(ref pPointsArray, nAlloc);
			}

			pPointsArray.nAlloc = 0;
			pPointsArray.nFPointArray = 0;
			pPointsArray.pFPointArray = new geoFPointArray[0];

			return 1;
		}

		public static void geoFPointArrayArray_Finalize(ref geoFPointArrayArray pPointsArray)
		{
			if (pPointsArray == null) return;

			//  解放
			geoFPointArrayArray_Free(ref pPointsArray);
		}

		public static geoFPointArrayArray geoFPointArrayArray_New(int nAlloc)
		{
			geoFPointArrayArray pPointsArray = new geoFPointArrayArray();
			if (pPointsArray == null) return null;

			int result = geoFPointArrayArray_Initialize(ref pPointsArray, nAlloc);

			return pPointsArray;
		}

		public static void geoFPointArrayArray_Delete(ref geoFPointArrayArray pPointsArray)
		{
			if (pPointsArray == null) return;

			geoFPointArrayArray_Finalize(ref pPointsArray);
			pPointsArray = null;
		}

		public static void geoFPointArrayArray_RemoveAll(ref geoFPointArrayArray pPointsArray)
		{
			if (pPointsArray == null) return;

			// Only the count is reset; the stored arrays stay referenced in the buffer.
			pPointsArray.nFPointArray = 0;
		}

		public static void geoFPointArrayArray_RemoveAt(ref geoFPointArrayArray pPointsArray, int iDel)
		{
			if (pPointsArray == null) return;
			// Indexes at or past nFPointArray are ignored; later arrays shift down one slot.
			if (iDel >= pPointsArray.nFPointArray)
			{
				return;
			}

			for (int i = iDel + 1; i < pPointsArray.nFPointArray; ++i)
			{
				pPointsArray.pFPointArray[i - 1] = pPointsArray.pFPointArray[i];
			}

			pPointsArray.nFPointArray--;
		}

		public static int geoFPointArrayArray_InsertAt(ref geoFPointArrayArray pPointsArray, int iIns, geoFPointArray pPoints)
		{
			if (pPointsArray == null) return 1;
			if (iIns > pPointsArray.nFPointArray) {
				return 1;
			}
			// A full buffer grows by 10 with a gap at iIns, e.g. 10 arrays in 10 slots with an
			// insert at 0 become 11 arrays in 20 slots, the old ones now at 1 to 10.
			if (pPointsArray.nFPointArray >= pPointsArray.nAlloc)
			{
				geoFPointArrayArray pPointsArrayTmp = new geoFPointArrayArray();
				if (geoFPointArrayArray_Alloc(ref pPointsArrayTmp, pPointsArray.nAlloc + 10) == 0)
				{
					return 0;
				}
				for (int i = 0; i < iIns; ++i)
				{
					pPointsArrayTmp.pFPointArray[i] = pPointsArray.pFPointArray[i];
				}
				for (int i = iIns; i < pPointsArray.nFPointArray; ++i)
				{
					pPointsArrayTmp.pFPointArray[i + 1] = pPointsArray.pFPointArray[i];
				}
				pPointsArray.pFPointArray = null;

				pPointsArray.nAlloc = pPointsArrayTmp.nAlloc;
				pPointsArray.pFPointArray = pPointsArrayTmp.pFPointArray;
			}
			else
			{
				for (int i = pPointsArray.nFPointArray-1; i >= iIns; --i)
				{
					pPointsArray.pFPointArray[i + 1] = pPointsArray.pFPointArray[i];
				}
			}
			// Stores pPoints.Clone(), which gives the entry its own buffer of cloned points, so
			// later changes to the slots or count of pPoints do not reach it.
			pPointsArray.pFPointArray[iIns] = pPoints.Clone();
			pPointsArray.nFPointArray++;

			return 1;
		}

		/// <summary>
		/// The first add on a null buffer allocates 10 slots; a full buffer grows by 10, and the
		/// stored entry is a clone as in _InsertAt.
		/// </summary>
		public static int geoFPointArrayArray_Add(ref geoFPointArrayArray pPointsArray, geoFPointArray pPointArray)
		{
			if (pPointsArray == null) return 1;

			if (pPointsArray.pFPointArray == null)
			{
				if (geoFPointArrayArray_Alloc(ref pPointsArray, 10) == 0)
				{
					return 0;
				}
				if (pPointsArray.pFPointArray == null)
				{
					return 0;
				}
			}
			else if (pPointsArray.nFPointArray >= pPointsArray.nAlloc)
			{
				geoFPointArrayArray pPointsArrayTmp = new geoFPointArrayArray();
				if (geoFPointArrayArray_Alloc(ref pPointsArrayTmp, pPointsArray.nAlloc + 10) == 0)
				{
					return 0;
				}
				for (int i = 0; i < pPointsArray.nAlloc; ++i)
				{
					pPointsArrayTmp.pFPointArray[i] = pPointsArray.pFPointArray[i];
				}
				pPointsArray.pFPointArray = null;

				pPointsArray.nAlloc = pPointsArrayTmp.nAlloc;
				pPointsArray.pFPointArray = pPointsArrayTmp.pFPointArray;
			}
			pPointsArray.pFPointArray[pPointsArray.nFPointArray] = pPointArray.Clone();
			pPointsArray.nFPointArray++;

			return 1;
		}

    }
}
