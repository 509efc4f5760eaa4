// Stands in for PostSharp.Patterns.Diagnostics' [Log] aspect (commercial, not served here). It
// only marks the transformers; without the PostSharp weaver nothing is traced.
using System;

namespace PostSharp.Patterns.Diagnostics
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LogAttribute : Attribute
    {
        public bool AttributeExclude { get; set; }
    }
}
