// Stand-in for the NativeGallery plug-in (the phone's photo picker), not the plug-in's code: it prints
// the picker's title and takes the picked file's path as the next line of standard input; an empty line,
// a missing file or the end of the input is a cancel, and the callback gets null.
using System;
using System.IO;

public static class NativeGallery
{
    public static void GetImageFromGallery(Action<string> callback, string title, string mime)
    {
        Console.WriteLine($"{title} ({mime}): type its path, or an empty line to cancel");
        var path = Console.ReadLine()?.Trim();
        // A picker only offers files that are there.
        if (!string.IsNullOrEmpty(path) && !File.Exists(path)) Console.WriteLine("no such file: cancelled");
        callback(File.Exists(path) ? Path.GetFullPath(path) : null);
    }
}
