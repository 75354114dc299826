namespace NorleTro.Models
{
    /// <summary>
    /// The answer of DataAccess.GetCuentaMapUserAccountAsync: the member's profile and balances
    /// (UserAccount) together with the account itself (Account).
    /// </summary>
    public class UserAccountMap
    {
        public UserAccount UserAccount { get; set; }
        public Account Account { get; set; }
    }
}
