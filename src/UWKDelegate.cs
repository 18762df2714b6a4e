/*
 * Callback signatures for the embedded web view, covering load, title, URL and progress changes,
 * new-view requests, JavaScript results, console lines and messages, plus native function pointers
 * for message processing and logging.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public delegate void LoadFinishedDelegate (UWKWebView  webview)        ;
 public delegate void JSEvalDelegate(String result);
 public delegate void TitleChangedDelegate( UWKWebView  webview,  String title);
 public delegate void URLChangedDelegate( UWKWebView  webview,  String url);
 public delegate void LoadProgressDelegate(UWKWebView  webview,  int    progress);
 public delegate void RequestNewViewDelegate( UWKWebView  webview ,  String url);
 public delegate void JSResultDelegate( UWKWebView  webview, UInt32 token, String result) ;
 public delegate void JSConsoleDelegate( UWKWebView  webview , String message, int lineNumber, String sourceID);
 public delegate void JSMessageReceivedDelegate( UWKWebView  webview,  String type,  String jsonPayload, Dictionary<String,object> messageBody);

/// <summary>
/// The Cdecl convention lets native code call this delegate through a function pointer, and the
/// managed delegate must stay referenced for as long as native code holds that pointer.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void ProcessMessageDelegate(IntPtr p_msgData);

// Logging
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void LogCallbackDelegate(string p_msg, int p_level);

[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void LogErrorDelegate(string p_msg, bool p_isDead);
