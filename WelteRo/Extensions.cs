/*
 * Classifies an Event or a LastKnownPosition as an exception when its EventType_Id is contained in
 * the shared Constants.AllExceptions collection.
 */
using System;
using System.Linq;

using Common;
using WelteRo.Models;

namespace WelteRo
{
    public static class Extensions
    {
        public static Boolean IsException(this Event theEvent)
        {
            return Constants.AllExceptions.Contains(theEvent.EventType_Id);
        }

        public static Boolean IsException(this LastKnownPosition lastKnownPosition)
        {
            return Constants.AllExceptions.Contains(lastKnownPosition.EventType_Id);
        }
    }
}
