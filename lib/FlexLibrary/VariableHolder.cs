namespace FlexLibrary
{
    /// <summary>
    /// The values that survey rules read: top-level values (row 0) and values of one row of a grid,
    /// keyed by (row number, parent row number). Names are case-insensitive.
    /// A rule sees the value of the current row first, then the top-level one.
    /// </summary>
    public class VariableHolder
    {
        private readonly Dictionary<string, Dictionary<(int Row, int ParentRow), object?>> values =
            new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Row context that <see cref="ExpressionParser"/> captures when it parses a rule.</summary>
        internal int RowNumber { get; private set; }

        internal int ParentRowNumber { get; private set; }

        public void SetVariable(string name, string? value) => Store(name, 0, 0, value);

        public void SetVariable(string name, bool value) => Store(name, 0, 0, value);

        public void SetVariable(string name, double value) => Store(name, 0, 0, value);

        public void SetVariable(string name, DateTime value) => Store(name, 0, 0, value);

        public void SetVariable(string name, int rowNumber, int parentRowNumber, string? value) => Store(name, rowNumber, parentRowNumber, value);

        public void SetVariable(string name, int rowNumber, int parentRowNumber, bool value) => Store(name, rowNumber, parentRowNumber, value);

        public void SetVariable(string name, int rowNumber, int parentRowNumber, double value) => Store(name, rowNumber, parentRowNumber, value);

        public void SetVariable(string name, int rowNumber, int parentRowNumber, DateTime value) => Store(name, rowNumber, parentRowNumber, value);

        public void SetRowNumber(int rowNumber) => RowNumber = rowNumber;

        public void SetParentRowNumber(int parentRowNumber) => ParentRowNumber = parentRowNumber;

        /// <summary>Forgets every value and returns to the top-level row context.</summary>
        public void ClearVariables()
        {
            values.Clear();
            RowNumber = 0;
            ParentRowNumber = 0;
        }

        /// <summary>The row's value when row is not 0 and the row holds the name, else the top-level value.</summary>
        internal bool TryGetValue(string name, int rowNumber, int parentRowNumber, out object? value)
        {
            value = null;
            if (!values.TryGetValue(name, out var byRow))
            {
                return false;
            }
            if (rowNumber != 0 && byRow.TryGetValue((rowNumber, parentRowNumber), out value))
            {
                return true;
            }
            return byRow.TryGetValue((0, 0), out value);
        }

        internal bool Contains(string name, int rowNumber, int parentRowNumber) => TryGetValue(name, rowNumber, parentRowNumber, out _);

        /// <summary>Called by compiled rules.</summary>
        internal object? GetValue(string name, int rowNumber, int parentRowNumber) =>
            TryGetValue(name, rowNumber, parentRowNumber, out var value) ? value : throw new MissingVariableException(name);

        private void Store(string name, int rowNumber, int parentRowNumber, object? value)
        {
            ArgumentNullException.ThrowIfNull(name);
            if (!values.TryGetValue(name, out var byRow))
            {
                byRow = new Dictionary<(int Row, int ParentRow), object?>();
                values[name] = byRow;
            }
            // Row 0 is the top level, whatever parent row is given.
            byRow[rowNumber == 0 ? (0, 0) : (rowNumber, parentRowNumber)] = value;
        }
    }
}
