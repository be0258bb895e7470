/*
 * Class-only attribute, allowed once per class, carrying one flag, dontMoveGameObject, set through
 * its constructor.
 */
using System;

using UnityEngine;

namespace Nostalgia {

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DontMoveAttribute : Attribute {

        public bool dontMoveGameObject;

        public DontMoveAttribute(bool dontMoveGameObject) {
            this.dontMoveGameObject = dontMoveGameObject;
        }
    }
}
