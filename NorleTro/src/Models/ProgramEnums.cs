namespace NorleTro.Models
{
    /// <summary>
    /// Program ids compared with Constants.IdProgram to start the marketing library. The code
    /// does not give them; 0 matches no program.
    /// </summary>
    public enum ConstantsPrograms
    {
        Familias = 0
    }

    public enum ProgramasCyrivik
    {
        SolnofenEcuador = 0
    }
}
