/*
 * Static helpers that join path segments and detect or replace characters the platform rejects in
 * file names and paths. GetValidFilePath chains them. It first replaces invalid path characters
 * and keeps the directory part, then cleans the file name against the stricter file-name set,
 * replacing each offending character with a space.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

public static class NameSanitizer
{
    public static string CombinePaths(string path1, string path2)
    {
        return Path.Combine(path1, path2);
    }

    public static string CombinePaths(string path1, string path2, string path3)
    {
        // Nested Path.Combine calls, so a rooted later segment discards everything before it, just
        // as Path.Combine does.
        return Path.Combine(Path.Combine(path1, path2), path3);
    }

    public static string CombinePaths(string path1, string path2, string path3, string path4)
    {
        return Path.Combine(Path.Combine(Path.Combine(path1, path2), path3), path4);
    }

    public static string CombinePaths(string path1, string path2, string path3, string path4, string path5)
    {
        return Path.Combine(Path.Combine(Path.Combine(Path.Combine(path1, path2), path3), path4), path5);
    }

    public static bool IsInvalidFileName(string fileName)
    {
        // Null counts as invalid, but an empty name does not.
        return fileName == null || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
    }

    public static bool IsInvalidPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return true;
        }

        char[] anyOf = Path.GetInvalidPathChars();
        if (path.IndexOfAny(anyOf) >= 0)
        {
            return true;
        }

        return false;
    }

    public static string GetValidFilePath(string path)
    {
        if (path == null)
        {
            return string.Empty;
        }

        string text = string.Empty;
        try
        {
            text = ReplaceInvalidPathChars(path, ' ');
            // Only a backslash marks the directory; with none, num is -1 and the directory part
            // becomes empty, leaving just the cleaned file name.
            int num = text.LastIndexOf('\\');
            text = text.Substring(0, num + 1);
            string fileName = Path.GetFileName(ReplaceInvalidPathChars(path, ' '));
            // Example: C:\music\a?b.mp3 keeps C:\music\ as the directory and the name a?b.mp3
            // becomes a b.mp3, giving C:\music\a b.mp3.
            fileName = ReplaceInvalidFileNameChars(fileName);
            text = Path.Combine(text, fileName);
        }
        catch (Exception ex)
        {
            Trace.WriteLine("GetValidFilePath Error: " + ex);
            // On any failure the error is traced and the input is returned unchanged.
            return path;
        }

        return text;
    }

    public static string ReplaceInvalidFileNameChars(string fileName, char replacement)
    {
        if (fileName == null)
        {
            return string.Empty;
        }

        // Output length always equals input length, since each character maps to exactly one
        // character.
        StringBuilder stringBuilder = new StringBuilder(fileName.Length);
        char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
        for (int i = 0; i < fileName.Length; i++)
        {
            char c = fileName[i];
            if (ContainsChar(c, invalidFileNameChars))
            {
                stringBuilder.Append(replacement);
            }
            else
            {
                stringBuilder.Append(c);
            }
        }

        return stringBuilder.ToString();
    }

    public static string ReplaceInvalidFileNameChars(string fileName)
    {
        return ReplaceInvalidFileNameChars(fileName, ' ');
    }

    public static string ReplaceInvalidPathChars(string path, char replacement)
    {
        if (path == null)
        {
            return string.Empty;
        }

        StringBuilder stringBuilder = new StringBuilder(path.Length);
        char[] invalidPathChars = Path.GetInvalidPathChars();
        for (int i = 0; i < path.Length; i++)
        {
            char c = path[i];
            if (ContainsChar(c, invalidPathChars))
            {
                stringBuilder.Append(replacement);
            }
            else
            {
                stringBuilder.Append(c);
            }
        }

        return stringBuilder.ToString();
    }

    private static bool ContainsChar(char value, char[] chars)
    {
        // Linear scan over the invalid-character set, run once per input character.
        char[] array = chars;
        foreach (char c in array)
        {
            if (value == c)
            {
                return true;
            }
        }

        return false;
    }
}
