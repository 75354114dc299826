// Stand-in for Xamarin.Forms.OpenWhatsApp.Chat: no WhatsApp here, so the chat that would be opened
// is printed on standard output.
using System;

namespace Xamarin.Forms.OpenWhatsApp
{
    public static class Chat
    {
        public static void Open(string number, string message)
        {
            Console.WriteLine($"[whatsapp] {number}: {message}");
        }
    }
}
