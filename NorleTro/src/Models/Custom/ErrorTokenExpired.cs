/*
 * Parameterless exception whose only information is its type.
 */
using System;

namespace NorleTro.Models.Custom
{
   public class ErrorTokenExpired : Exception
    {
        public ErrorTokenExpired()
        {
        }
    }
}
