/*
 * Key event struct with sequential layout, so its four uint fields keep the same order in native
 * memory.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

[StructLayout (LayoutKind.Sequential)]
public struct UnityKeyEvent {
	public uint Type;
	public uint Modifiers;
	public uint KeyCode;
	public uint Character;
};
