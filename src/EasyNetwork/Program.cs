/*
 * Declares a Main entry point that does nothing when run.
 */
using UnityEngine;

namespace EasyNetwork
{
	class Program
	{
		public static void Main (string[] args)
		{
		}
	}
}
