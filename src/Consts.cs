/*
 * Holds a process-wide tolerance setting, upper-cased XAML element names, and a helper that turns
 * Environment.OSVersion into a short Windows release label. GetOSVersion switches on the platform
 * and then on the major and minor version numbers. It returns "NONE" for any combination it does
 * not list and "UNKNOW" if reading the version throws.
 */
using System;

namespace Common
{
    public class Consts
    {
        /// <summary>
        /// Public, static and not readonly, so any caller can change this value, and the change
        /// holds for the whole process.
        /// </summary>
        public static double ToleranceOfSvg2Xaml = 0.5;

        // Upper-cased names of the XAML elements that GalleryShapeHelper looks for.
        public const string CHILDREN_NODENAME = "DRAWINGGROUP.CHILDREN";
        public const string GEOMETRYDRAWING_NODENAME = "GEOMETRYDRAWING";
        public const string GEOMETRY_NODENAME = "GEOMETRYDRAWING.GEOMETRY";
        public const string PATHGEOMETRY_NODENAME = "PATHGEOMETRY";

        /// <summary>
        /// Looks only at Platform, Major and Minor; build and service pack numbers are ignored. For
        /// example, Win32NT with version 6.3 goes through case 6, then minor 3, and returns "2012
        /// R2/WIN8.1".
        /// </summary>
        public static string GetOSVersion()
        {
            string retStr;
            // Any exception from reading the OS version is caught below, so this method never
            // throws to its caller.
            try
            {
                var os = Environment.OSVersion;
                switch (os.Platform)
                {
                    case PlatformID.WinCE:
                        retStr = "CE";
                        break;
                    case PlatformID.Win32S:
                        retStr = "3.1";
                        break;
                    case PlatformID.Win32Windows:
                        var minor = os.Version.Minor;
                        // Minor 90 is tested before the inner switch, so the switch only has to
                        // handle 0 and 10; any other minor gives "NONE".
                        if (minor == 90)
                            retStr = "ME";
                        else
                        {
                            switch (minor)
                            {
                                case 0:
                                    retStr = "95";
                                    break;
                                case 10:
                                    retStr = "98";
                                    break;
                                default:
                                    retStr = "NONE";
                                    break;
                            }
                        }

                        break;
                    case PlatformID.Win32NT:
                        var major = os.Version.Major;
                        
                            // Each known Windows NT major version maps to one label, or to a label
                            // chosen by the minor version. An unlisted major, such as 11, falls to
                            // the default and gives "NONE".
                            switch (major)
                            {
                                case 3:
                                    retStr = "NT 3.51";
                                    break;
                                case 4:
                                    retStr = "NT 4.0";
                                    break;
                                case 5:
                                    // Major 5 alone does not name a release, so the minor number
                                    // picks the label: 5.0 gives "2000", while 5.1 and 5.2 return
                                    // their raw version text.
                                    switch (os.Version.Minor)
                                    {
                                        case 0:
                                            retStr = "2000";
                                            break;
                                        case 1:
                                            retStr = "NT 5.1";
                                            break;
                                        case 2:
                                            retStr = "NT 5.2";
                                            break;
                                        default:
                                            retStr = "NONE";
                                            break;
                                    }

                                    break;
                                case 6:
                                    var versionMinor = os.Version.Minor;
                                    // Some labels here cover both a server and a desktop release,
                                    // because the two share the same 6.x numbers.
                                    switch (versionMinor)
                                    {
                                        case 0:
                                            retStr = "2008/Vista";
                                            break;
                                        case 1:
                                            retStr = "2008 R2";
                                            break;
                                        case 2:
                                            retStr = "2012";
                                            break;
                                        case 3:
                                            retStr = "2012 R2/WIN8.1";
                                            break;
                                        default:
                                            retStr = "NONE";
                                            break;
                                    }

                                    break;
                                case 10:
                                    // Minor is not checked for major 10, so every 10.x version
                                    // returns "WIN10".
                                    retStr = "WIN10";
                                    break;
                                default:
                                    retStr = "NONE";
                                    break;
                            }
                        

                        break;
                    default:
                        retStr = "NONE";
                        break;
                }
            }
            catch (Exception)
            {
                // This value tells callers the lookup failed, while "NONE" means the version was
                // read but matched no case.
                retStr = "UNKNOW";
            }
           

            return retStr;
        }

    }
}
