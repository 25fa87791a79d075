/*
 * Declares a type that exposes an integer object id and a settable ObjectData.
 */
using Common.Xml;
using UnityEngine;

namespace Game {
    public interface IObjectDataClass {
        int ObjectId { get; }
        ObjectData ObjectData { get; set; }
    }
}
