/*
 * Builds the default IMosquitto client from an id and clean-session flag, writing any construction
 * failure to the console before rethrowing.
 */
using System;

namespace mosquitto.net
{
    public class MosquittoFactory
    {
        public static IMosquitto Default(string id, bool clean)
        {
            try
            {
                return new Mosquitto(id, clean);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // A bare throw rethrows the same exception and keeps its original stack trace.
                throw;
            }

        }
    }
}
