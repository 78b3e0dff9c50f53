/*
 * Gives the current date and time from TorviVex configuration, and today's date at midnight.
 */
using System;

namespace ObleMex.Core.Application
{
    public static class ServerDateTime
    {
        public static DateTime Now => TorviVex.Configuration.CurrentDateTime;
        public static DateTime Today => Now.Date;
    }
}
