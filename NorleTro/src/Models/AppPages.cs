namespace NorleTro.Models
{
    /// <summary>
    /// Registered page names; ToString() gives the navigation route.
    /// </summary>
    public enum AppPages
    {
        NavigationPage, MainPage, MainPage_HomeBeneficios, MyAccountPage, NewsPage, MissionsPage,
        ContactPage, NotificationsPage, BillsDetailPage, CategoryCatalogPage, ScanCode,
        ScanTransferPoints, LoginPage, RecoveryCodePage, SmsRecoveryPage, TakePhotoPage, PhotoDetailPage
    }
}
