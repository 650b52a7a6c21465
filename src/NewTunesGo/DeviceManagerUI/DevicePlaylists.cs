using System.Linq;
using ZALRELIN.Device;

namespace NewTunesGo.DeviceManagerUI
{
    /// <summary>
    /// Making and deleting a device's playlists, for the device pages and their menus.
    /// </summary>
    public static class DevicePlaylists
    {
        /// <summary>
        /// Makes a playlist named after name (with a number added when the name is taken) and
        /// writes it to the device; on iOS inside a session.
        /// </summary>
        public static DevicePlaylist2 CreatePlaylist(Device3 device, string name)
        {
            PlaylistCollection playlists = PlaylistsOf(device);
            name = DpiScaler.GetUniqueName(name, playlists.Select(x => x.d1()).ToList(), "{0}{1}");
            DevicePlaylist2 playlist = playlists.Add(name);
            Commit(device, playlist);
            return playlist;
        }

        /// <summary>
        /// Deletes a playlist from the device (its media stay).
        /// </summary>
        public static bool DeletePlaylist(Device3 device, DevicePlaylist2 playlist)
        {
            ((IDeviceTransfer)playlist).f();
            return Commit(device, playlist);
        }

        /// <summary>
        /// The device's playlists (the Android music library's, else the library's).
        /// </summary>
        public static PlaylistCollection PlaylistsOf(Device3 device)
        {
            return device.c().x() == MobilePlatformID.Android ? device.n().p() : device.q().p();
        }

        private static bool Commit(Device3 device, DevicePlaylist2 playlist)
        {
            DeviceSession session = device.c().x() == MobilePlatformID.Android ? null : device.q() as DeviceSession;
            if (session != null)
            {
                session.a();
            }
            try
            {
                return ((AsyncPlaylistHost)playlist).d4(null, null).o();
            }
            finally
            {
                if (session != null)
                {
                    DeviceSessionHelper.a(session, null, null).o();
                }
            }
        }
    }
}
