/*
 * Lets JsonUtility, which cannot read or write a bare top-level array, handle arrays by wrapping
 * them in an object whose Items field holds the elements.
 */
using UnityEngine;

namespace TracingGame
{
    public static class JsonHelper
    {
        public static T[] FromJson<T>(string json)
        {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.Items;
        }

        public static string ToJson<T>(T[] array)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper);
        }

        public static string ToJson<T>(T[] array, bool prettyPrint)
        {
            Wrapper<T> wrapper = new Wrapper<T>();
            wrapper.Items = array;
            return JsonUtility.ToJson(wrapper, prettyPrint);
        }

        /// <summary>
        /// Serializable so JsonUtility maps the "Items" JSON key onto this field.
        /// </summary>
        [System.Serializable]
        private class Wrapper<T>
        {
            public T[] Items;
        }
    }
}
