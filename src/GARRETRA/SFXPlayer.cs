/*
 * Plays entries of an inspector-set sound list by index through the AudioManager singleton. Any
 * exception, including one from an out-of-range index, is logged instead of thrown.
 */
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA
{
	public class SFXPlayer : MonoBehaviour
	{
		[SerializeField]
		private AudioDetail[] _SFXList;

		//Debug
		private void OnDestroy()
		{
			_SFXList = null;
		}

		public void PlaySFX(int index)
		{
			try
			{
				Singleton<AudioManager>.Instance.PlaySFX(_SFXList[index], false);
			}
			catch (System.Exception)
			{
				Debug.LogErrorFormat("Failed Play SFX index {0}", index);
			}
		}
	}
}
