/*
 * String-keyed static event bus shared by the whole app: register stores one Pair per listener
 * object and event name, fire calls those handlers with the given Args, and deregister removes an
 * object's pairs from every name. Listeners are matched with Equals, so deregister needs an object
 * equal to the one given to register, and there is no way to drop a single handler.
 */
using System;
using System.Collections.Generic;

namespace Notify
{
    public class Args : EventArgs{}

    public class Event
    {
        public delegate void StandardDelegate(Args e);

        private static Dictionary<string, List<Pair>> eventsDic = new Dictionary<string,List<Pair>>();

        private class Pair
        {
            public object obj;
            public StandardDelegate handler;

            public Pair(object obj, StandardDelegate d){
                this.obj = obj;
                this.handler = d;
            }

        }

        public static void register(string funcname, object obj, StandardDelegate d)
        {
			if(eventsDic.ContainsKey(funcname)){
                foreach (Pair p in eventsDic[funcname])
                {
                    // A second register by the same object for the same name chains d onto its
                    // delegate, so both run in order; registering the same d twice makes it run
                    // twice.
                    if (p.obj.Equals(obj))
                    {
                        p.handler += d;
                        return;
                    }
                }
                eventsDic[funcname].Add(new Pair(obj, d));
            }
			else
			{
                List<Pair> pairs = new List<Pair>();
                pairs.Add(new Pair(obj, d));

                eventsDic.Add(funcname, pairs);
			}
        }

		/// <summary>
		/// Returns false when the name has no list. Empty lists are removed by deregister, so true
		/// means at least one pair ran. Handlers run synchronously over the pairs registered when
		/// the fire began, and an exception stops the rest.
		/// </summary>
		public static bool fire(string funcname, Args e){
			if(eventsDic.ContainsKey(funcname)){

                foreach (Pair p in eventsDic[funcname].ToArray())
                {
                    p.handler(e);
                }
				return true;
			}
			else{
				return false;
			}
		}

        public static void deregister(object obj)
        {
            List<string> cacheForDel = new List<string>();
            foreach (KeyValuePair<string, List<Pair>> kv in eventsDic)
            {
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    if (kv.Value[i].obj.Equals(obj))
                    {
                        kv.Value.RemoveAt(i);
                        // Steps back so the element shifted into index i is checked too.
                        i--;
                    }
                }
                if (kv.Value.Count == 0)
                {
                    cacheForDel.Add(kv.Key);
                }
            }
            // Empty names are removed after the loop because the dictionary cannot change while it
            // is being enumerated.
            foreach (string key in cacheForDel){
                if (eventsDic.ContainsKey(key))
                    eventsDic.Remove(key);
            }
        }
    }
}
