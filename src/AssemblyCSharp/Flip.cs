/*
 * An empty class that has only a parameterless constructor and holds no state.
 */
using GARRETRA.PAC;
using UnityEngine;

namespace AssemblyCSharp
{
	public class Flip
	{
		public Flip ()
		{
		}
	}
}
