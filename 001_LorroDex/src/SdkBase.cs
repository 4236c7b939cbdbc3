/*
 * Declares the platform SDK contract. Each platform must supply setup, teardown, callback
 * handling, login, logout and purchase. Guest login, toolbar, logging, rating and customer service
 * default to doing nothing.
 */
using UnityEngine;
namespace LorroDex
{
    public abstract class SdkBase
    {
        public abstract void SetGameObject(string gameObject);
        public abstract void initSDK();
        public abstract void stopSDK();
        public abstract void onActionCallback(string message);
        public abstract void Login();
        public virtual void GuestLogin()
        {
        }
        public abstract void Logout();
        public virtual void ShowToolBar()
        {

        }
        public abstract void Buy(string goodsId);
        public virtual void LogInfo(string info)
        {
        }
        public virtual void Rating()
        {
        }
        public virtual void CustomerService()
        {
        }
    }
}
