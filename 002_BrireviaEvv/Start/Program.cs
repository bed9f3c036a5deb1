using System;
using System.IO;
using Brirevia.Evv.Interfaces;
using Brirevia.Evv.Rigging;
using PhoneHost;

namespace Brirevia.Evv.Start
{
    /// <summary>
    /// The app's start: it does the part of the phone's platform project, then hands the phone to the user's keyboard.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using (var phone = new Phone(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Brirevia.Evv")))
            {
                // What the app's manifest says on a phone.
                phone.Install("Caregiver", "com.brirevia.evv", "1.0.0", "1");

                // The platform project registers its own services before the app registers the rest.
                AppInfrastructure.Container.RegisterSingleton<IImageUtils, ImageUtils>();

                phone.Start(() => new App());
                phone.Run(Console.In, Console.Out);
            }
        }
    }
}
