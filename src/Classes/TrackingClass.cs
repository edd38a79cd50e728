/*
 * Constructing an instance calls Startmethod, which awaits StartListening.
 */
using System;

namespace IxteNex.Classes
{
    public class TrackingClass
    {
        public TrackingClass()
        {
            Startmethod();
        }

        /// <summary>
        /// Declared async void, so the constructor cannot await it. Because StartListening has an
        /// empty body, the awaited task completes at once and the constructor returns with no other
        /// effect.
        /// </summary>
        public async void Startmethod()
        {
            await StartListening();
        }

        async Task StartListening()
        { 
        }
    }
}
