/*
 * Static shorthands that forward to Unity's logging calls; HideInCallstack lets the Unity console
 * leave these wrapper frames out of logged stack traces.
 */
using System;
using UnityEngine;

public class console : MonoBehaviour
{
	[HideInCallstack]
	public static void log(object log)
	{
		MonoBehaviour.print(log);
	}

	[HideInCallstack]
	public static void error(object log)
	{
		Debug.LogError(log);
	}

	[HideInCallstack]
	public static void warn(object log)
	{
		Debug.LogWarning(log);
	}

	[HideInCallstack]
	public static void info(object log)
	{
		MonoBehaviour.print(log);
	}

	[HideInCallstack]
	public static void logException(Exception log)
	{
		Debug.LogException(log);
	}
}
