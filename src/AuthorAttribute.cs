using System;

namespace CalriTia
{
    /// <summary>
    /// Records who wrote a native struct or enum declaration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class AuthorAttribute : Attribute
    {
        public AuthorAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
