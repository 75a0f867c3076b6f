using System;

/// <summary>
/// Tags a method as a console command with the given name.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ConCommandAttribute : Attribute
{
    public readonly string Name;

    public ConCommandAttribute(string name)
    {
        Name = name;
    }
}
