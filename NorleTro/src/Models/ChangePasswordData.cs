namespace NorleTro.Models
{
    /// <summary>
    /// Request body of Service.ChangePasswordAsync: the code sent to the member and the new
    /// password twice.
    /// </summary>
    public class ChangePasswordData
    {
        public string UserName { get; set; }
        public string VerifyCode { get; set; }
        public string NewPassword { get; set; }
        public string NewPasswordVerified { get; set; }
        public byte SourceTypeId { get; set; }
        public short ProgramId { get; set; }
    }
}
