/*
 * Registers readers so GenericReader<T> can deserialize Character, Player and Grabbable values,
 * each by reading a network behaviour reference and casting it to the type.
 */
using UnityEngine;
using FishNet.Object;
using FishNet;
namespace FishNet.Serializing.Generated
{
    public static class GeneratedReaders___Internal
    {
        /// <summary>
        /// Unity calls this when the game loads, so the three reader delegates are set up at
        /// startup.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void InitializeOnce()
        {
            GenericReader<Character>.Read = Read___Character227098045;
            GenericReader<Player>.Read = Read___Player4116680099;
            GenericReader<Grabbable>.Read = Read___Grabbable3380388451;
        }
        
        public static Character Read___Character227098045(Reader reader)
        {
            // A null reference casts to null, while a behaviour of another type throws
            // InvalidCastException.
            return (Character)reader.ReadNetworkBehaviour();
        }
        
        public static Player Read___Player4116680099(Reader reader)
        {
            return (Player)reader.ReadNetworkBehaviour();
        }
        
        public static Grabbable Read___Grabbable3380388451(Reader reader)
        {
            return (Grabbable)reader.ReadNetworkBehaviour();
        }
    }
}
