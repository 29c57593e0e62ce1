namespace FlexLibrary
{
    /// <summary>
    /// Thrown by <see cref="ExpressionParser"/> (when a rule is parsed or run) for a name that
    /// <see cref="VariableHolder"/> holds neither for the current row nor at top level.
    /// </summary>
    public class MissingVariableException : Exception
    {
        public MissingVariableException(string variableName)
            : base($"Variable '{variableName}' has no value.")
        {
            VariableName = variableName;
        }

        /// <summary>The name as written in the rule.</summary>
        public string VariableName { get; }
    }
}
