// Stand-in for Android.Runtime.ResourceIdManager (Xamarin.Android): the heads' Resource.Designer.cs
// calls it from its static constructors. Resource ids here are the constants themselves, so there
// is nothing to update.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
