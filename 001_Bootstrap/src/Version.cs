/*
 * Holds fixed version strings, one per product line, as public static fields that callers read by
 * name without creating an instance.
 */
using System;

namespace Bootstrap
{
    class Version
    {
        public Version()
        {
        }

        // System Mechanic (Next-Gen)
        public static string SystemMechanic = "20.2.0.7";

        // Active Core 2.0
        public static string ActiveCore = "4.2.1.7";

        // Performance 360
        public static string P360 = "2.6.0.7";

        // SCU
        public static string SCU = "5.0.3.231";

        // SOLLATIA
        public static string SOLLATIA = "17.0.7.7";
    }
}
