/*
 * Implements AppStateClient so that both LoadState and UpdateState throw NotImplementedException
 * with the message given at construction, and their listeners are never called.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;


namespace GooglePlayGames.Native
{
    internal class UnsupportedAppStateClient: AppStateClient
    {
        /// <summary>
        /// Used as the exception text for every call.
        /// </summary>
        private readonly string mMessage;

        internal UnsupportedAppStateClient(string message)
        {
            mMessage = Misc.CheckNotNull(message);
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            throw new NotImplementedException(mMessage);
        }
    }
}
