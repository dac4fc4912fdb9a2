using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Base for game objects of this family. The static supportedTypes list is shared by every
    /// subclass, and this file never assigns it, so SupportedTypes stays null until something
    /// outside this file sets it.
    /// </summary>
    [Serializable]
    abstract public class GenericGameObject : GameObject
    {
        /// <summary>
        /// Die okay UintObjekte, die bei den Childs momentan schon unterstützt werden.
        /// </summary>
        protected static List<Type> supportedTypes;
        /// <summary>
        /// Die okay UintObjekte, die bei den Childs momentan schon unterstützt werden.
        /// </summary>
        public static List<Type> SupportedTypes
        { get { return supportedTypes; } }
        /// <summary>
        /// serializerstandard
        /// </summary>
        protected GenericGameObject() { }
        /// <summary>
        /// Initialisiert das Objekt ohne Netzwerkobjektnummer. Diese wird danach automatisch beim ersten Zugriff bzw. 
        /// setzen eines Netzwerkobjektes gesetzt.
        /// </summary>
        /// <param name="register">Gibt an ob sich das Objekt direkt beim Netzwerksystem registrieren soll</param>
        protected GenericGameObject(bool register) : base(register) { }
        /// <summary>
        /// Initialisiert das Objekt mit einem vorab gegebenen Netzwerkobjektnummer. Dieses wird danach automatisch
        /// beim ersten Zugriff bzw. setzen eines Netzwerkobjektes bezogen und explizit anders gesetzt.
        /// </summary>
        /// <param name="objectId"></param>
        protected GenericGameObject(int objectId) : base(objectId) { }
    }
}
