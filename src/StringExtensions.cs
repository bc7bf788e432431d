/*
 * Removes everything except ASCII letters and digits, so "a-b_1" becomes "ab1".
 */
using System;
using System.Text.RegularExpressions;

public static class StringExtensions
{
    public static string StripToAlphaNumeric(this string s)
    {
        return Regex.Replace(s, "[^A-Za-z0-9]+", String.Empty);
    }
}
