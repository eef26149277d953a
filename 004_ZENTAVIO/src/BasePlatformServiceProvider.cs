/*
 * Base for every data-backed provider. The public Load/Save methods start a protected virtual
 * routine through PSI.StartCoroutinePSI and return the Coroutine, so callers can yield on it and
 * wait for it to finish. The one-argument overloads pass false for forceReload or flush. The
 * default routines do no I/O: they report success to the callback and finish at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace ZENTAVIO
{	
	public abstract class BasePlatformServiceProvider
	{
		//
		// Data IO.
		//
		public Coroutine LoadDataAsync ( Action< bool > onFinishedLoading )
		{
			return LoadDataAsync ( onFinishedLoading, false );
		}
		
		public Coroutine LoadDataAsync ( Action< bool > onFinishedLoading, bool forceReload )
		{
			return PSI.StartCoroutinePSI ( LoadDataAsyncRoutine ( onFinishedLoading, forceReload ) );
		}
		
		/// <summary>
		/// The callback runs before the routine's only yield, so with the base routine success
		/// arrives during the same StartCoroutinePSI call. The callback is called without a null
		/// check, so it must not be null.
		/// </summary>
		protected virtual IEnumerator LoadDataAsyncRoutine ( Action< bool > onFinishedLoading, bool forceReload )
		{
			bool success = true;
			onFinishedLoading ( success );

            yield break;
		}
		
		public Coroutine SaveDataAsync ( Action< bool > onFinishedSaving )
		{
			return SaveDataAsync ( onFinishedSaving, false );
		}

		public Coroutine SaveDataAsync ( Action < bool > onFinishedSaving, bool flush )
		{
			return PSI.StartCoroutinePSI ( SaveDataAsyncRoutine ( onFinishedSaving, flush ) );
		}
		
		/// <summary>
		/// Same pattern as loading: reports true at once and ignores flush. Subclasses override
		/// this to write their data.
		/// </summary>
		protected virtual IEnumerator SaveDataAsyncRoutine ( Action< bool > onFinishedSaving, bool flush )
		{
			bool success = true;
			onFinishedSaving ( success );

            yield break;
		}
    }
}
