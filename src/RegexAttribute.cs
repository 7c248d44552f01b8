/*
 * Inspector attribute that stores a regular expression pattern and an accompanying help message.
 */
using UnityEngine;
public class RegexAttribute : PropertyAttribute
{
    public readonly string pattern;
    public readonly string helpMessage;
    public RegexAttribute(string pattern, string helpMessage)
    {
        this.pattern = pattern;
        this.helpMessage = helpMessage;
    }
}
