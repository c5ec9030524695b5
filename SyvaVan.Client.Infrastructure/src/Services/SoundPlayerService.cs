/*
 * Plays system sounds as audible feedback, where the file name only chooses between two sounds:
 * Beep for "Success.wav" and Hand for any other name. No sound file is ever read, and the method
 * returns true on every path.
 */
namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.Media;

    [Export(typeof(ISoundPlayerService))]
    public sealed class SoundPlayerService : ISoundPlayerService
    {
        public bool PlaySound(String fileName)
        {
            try
            {
                switch (fileName)
                {
                    case "Success.wav":
                        SystemSounds.Beep.Play();
                        break;

                    case "Failure.wav":
                    case "FailureStill.wav":
                    default:
                        SystemSounds.Hand.Play();
                        break;

                }


            }
            catch
            {
                // Do not throw error for shortage of resources
                return true;
}

return true;
        }
    }
}
