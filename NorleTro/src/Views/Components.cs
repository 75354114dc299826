namespace NorleTro.Views
{
    
}
