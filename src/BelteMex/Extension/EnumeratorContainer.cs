/*
 * Base of objects that carry their own coroutine: GetEnumerator builds a fresh run, so the object
 * can be enumerated, or its enumerator handed to a coroutine runner.
 */
using System;
using System.Collections;

namespace BelteMex.Extension {
    [SLua.CustomLuaClass]
    [Serializable]
    public abstract class EnumeratorContainer : IEnumerable {
        public abstract IEnumerator GetEnumerator();
    }
};
