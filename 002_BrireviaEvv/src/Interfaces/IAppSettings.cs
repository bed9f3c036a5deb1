/*
 * Extends the shared app settings contract with session, login, redirect and environment state
 * plus persisted settings and a save call. It shares its name with the base interface, so the base
 * is referred to by its full namespace path. UserLoggedInStarted is nullable, unlike
 * AppInUseStarted.
 */
using Brirevia.Essentials.Interfaces;
using Brirevia.Essentials.Xam.Extended.Interfaces;
using Brirevia.Evv.Rigging;
using System;
using System.Dynamic;
using System.Threading.Tasks;

namespace Brirevia.Evv.Interfaces
{
    // ReSharper disable once InconsistentNaming
    public interface IAppSettings : Essentials.Xam.Extended.Interfaces.IAppSettings
    {
        DateTimeOffset AppInUseStarted { get; set; }
        string AppSessionID { get; set; }
        CareFabricEnvironmentSettings CurrentCareFabricEnvironmentSettings { get; set; }
        bool IsLoggedIn { get; set; }
        bool IsLoggedInWhileDisconnected { get; set; }
        bool IsRedirectingOutsideApp { get; set; }
        PersistedSettings PersistedSettings { get; set; }
        DateTimeOffset? UserLoggedInStarted { get; set; }


        Task<IResponse> SavePersistedSettingsAsync();
    }
}
