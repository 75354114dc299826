namespace NorleTro.Models
{
    public partial class Campos
    {
        /// <summary>
        /// The field's variable name under which the profile keeps its value: VariablePellarel.
        /// </summary>
        public string VariableValefiel => VariablePellarel;
    }
}
