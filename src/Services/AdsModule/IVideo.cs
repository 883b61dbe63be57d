/*
 * Extends IProvider; Show takes a placement and a bool completion callback.
 */
using System;

namespace TelneDor.Services.AdsModule
{
    public interface IVideo : IProvider
    {
        void Show(string placement, Action<bool> completed);

        void Cache();

        bool IsReady();
    }


}
