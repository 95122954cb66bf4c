/*
 * Extension methods that let any object write to Zenlanix.Tools.Logger with rich-text decoration
 * from StringExtensions. Every logging call except LogObject starts with the IsMainThread tag,
 * which compares the current thread with GlobalInstaller.MainThread. The caller-info variants turn
 * the compiler-supplied file path, member name and line into a "File.Member.line:N" header.
 * LogMemory forces a collection and appends the heap size, and LogObject writes the receiver as
 * indented JSON. Only LogObject reads the receiver; the others take it only so they can be called
 * on any instance.
 */
#region USINGS 

using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Zenlanix.Tools;
using Newtonsoft.Json;
using UnityEngine;
using Zenject.Installers;
using Formatting = Newtonsoft.Json.Formatting;
using Logger = Zenlanix.Tools.Logger;

#endregion

public static class ObjectExtensions
{
    static readonly float _totalBytesConversion = 1048576f; // 1024 * 1024, GetTotalMemory reports bytes
    
    /// <summary>
    /// Returns a bold, size-12 tag in the bool colour: "[MT]" on the thread stored in
    /// GlobalInstaller.MainThread, otherwise brackets around the Nuke glyph. Because AddPrefix
    /// decorates only in the editor, a player build shows "[]" for other threads.
    /// </summary>
    public static string IsMainThread()
    {
        bool isMainThread = Thread.CurrentThread == GlobalInstaller.MainThread;
        return isMainThread? "[MT]".AsBool().Bold().Size(12) : ("[" + "".Nuke(1) + "]").AsBool().Bold().Size(12);
    }
    
    public static void Log(this object                  obj,         string  message)        
    { 
        // A null or empty message returns here, before the thread tag is added, so nothing is
        // logged for it.
        if(string.IsNullOrEmpty(message))
            return;
        
        message = IsMainThread() + " " + message;
        Logger.Log(message);
    }
    /// <summary>
    /// Marks a call site that is still to be done: logs its file, member and line as a TODO.
    /// </summary>
    public static void LogTODO(this object              obj, [CallerFilePath] string filePath = "", [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1){
        
        filePath = Path.GetFileNameWithoutExtension (filePath);
        filePath = $"{filePath}.{caller}";
        Logger.Log($"{IsMainThread()}[{filePath.Yellow().Italic()}.line:{line.ToString().White().Italic()}]".AsTodo());
    }
    /// <summary>
    /// Logs only the call-site header, behind one target glyph, with the whole line bold and
    /// coloured. The UnityEngine.Color overloads are written as RGB hex, so their alpha has no
    /// effect.
    /// </summary>
    public static void LogInc(this object               obj, LogColors color = LogColors.LAWN_GREEN, [CallerFilePath] string filePath = "", [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1){
        
        filePath = Path.GetFileNameWithoutExtension (filePath);
        filePath = $"{filePath}.{caller}";
        Logger.Log($"{IsMainThread()}[{filePath.Yellow().Italic()}.line:{line.ToString().White().Italic()}]".Target(1).Bold().Color(color));
    }
    public static void LogInc(this object               obj, Color     color,        [CallerFilePath] string filePath = "", [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1){
        
        filePath = Path.GetFileNameWithoutExtension (filePath);
        filePath = $"{filePath}.{caller}";
        Logger.Log($"{IsMainThread()}[{filePath.Yellow().Italic()}.line:{line.ToString().White().Italic()}]".Target().Bold().Color(color));
    }
    /// <summary>
    /// Same header, with the message after a space; interpolating a null message adds nothing after
    /// that space.
    /// </summary>
    public static void LogInc(this object               obj, object    message, LogColors color = LogColors.LAWN_GREEN, [CallerFilePath] string filePath = "", [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1){
        
        filePath = Path.GetFileNameWithoutExtension (filePath);
        filePath = $"{filePath}.{caller}";
        Logger.Log($"{IsMainThread()}[{filePath.Yellow().Italic()}.line:{line.ToString().White().Italic()}] {message}".Target().Bold().Color(color));
    }
    public static void LogInc(this object               obj, object    message, Color color,       [CallerFilePath] string filePath = "", [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1){
        
        filePath = Path.GetFileNameWithoutExtension (filePath);
        filePath = $"{filePath}.{caller}";
        Logger.Log($"{IsMainThread()}[{filePath.Yellow().Italic()}.line:{line.ToString().White().Italic()}] {message}".Target().Bold().Color(color));
    }
    
    public static void LogMemory(this object            obj, LogColors color = LogColors.LAWN_GREEN, [CallerFilePath] string filePath = "", [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1)
    {
        filePath = Path.GetFileNameWithoutExtension (filePath);
        filePath = $"{filePath}.{caller}";
        // Collects first so the figure counts live memory rather than garbage still waiting for
        // collection; GetTotalMemory(false) does not collect on its own.
        GC.Collect();
        double total = GC.GetTotalMemory (false) / _totalBytesConversion;
        // The remainder is scaled by 1024 rather than printed as a decimal: 12.5 MB gives a whole
        // part of 12 and a fractional part of 512, so it prints "12.512mb".
        var wholePart = (int)total;
        var fractionalPart = (int)((total - (int)total) * 1024);
        var memory =  $"{wholePart:N0}.{fractionalPart}mb";
        Logger.Log($"{IsMainThread()}[{filePath.Yellow().Italic()}.line:{line.ToString().White().Italic()}] Memory: {memory.ZenlanixBlue().Bold()}".Target().Bold().Color(color));
    }
    public static void LogMemory(this object            obj, object message = null,   LogColors color = LogColors.LAWN_GREEN, [CallerFilePath] string filePath = "", [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1)
    {
        filePath = Path.GetFileNameWithoutExtension (filePath);
        filePath = $"{filePath}.{caller}";
        
        GC.Collect();
        double total = GC.GetTotalMemory (false) / _totalBytesConversion;
        var wholePart = (int)total;
        var fractionalPart = (int)((total - (int)total) * 1024);
        var memory =  $"{wholePart:N0}.{fractionalPart}mb";
        Logger.Log($"{IsMainThread()}[{filePath.Yellow().Italic()}.line:{line.ToString().White().Italic()}] Memory: {memory.ZenlanixBlue().Bold()} {message}".Target().Bold().Color(color));
    }
    
    public static void LogObject(this object            obj,         LogColors color = LogColors.WHITE, [CallerMemberName] string caller = null, [CallerLineNumber] int line = -1)
    {
        // Ignore skips any member that leads back to an object already being written, so a graph
        // with parent and child links serializes instead of throwing. Unlike the other methods,
        // this output has no thread tag or file name, only the member and line.
        var settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        string jsonData = JsonConvert.SerializeObject (obj, Formatting.Indented, settings);
        Logger.Log($"[{caller.ZenlanixBlue().Italic()}.line:{line.ToString().White().Italic()}] {jsonData}".Target().Bold().Color(color));
    }
}
