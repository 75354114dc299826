namespace NorleTro.Models.Enums
{
    public partial class enumsAnalytics
    {
        /// <summary>
        /// Names sent as the analytics ParameterType.
        /// </summary>
        public enum TypeContent
        {
            btn, button
        }
    }
}
