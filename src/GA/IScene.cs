/*
 * Base scene type: subclasses must implement Exit and Update, and Init is optional.
 */
using UnityEngine;

namespace GA
{
    public abstract class IScene
    {
        public string Name;
        public abstract void Exit();
        public abstract void Update();

        public virtual void Init() { }
    }
}
