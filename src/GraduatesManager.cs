/*
 * Collects graduating students. On each ADD_GRADUATE signal, registered through the required
 * SignalIntegrityHandler, the student's GameObject is deactivated and the student is kept in a
 * list.
 */
using Common;
using Common.Signal;
using Common.Xml;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    class GraduatesManager : AcademiaComponent
    {
        SignalIntegrityHandler signalIntegrity;
        List<Student> graduates = new List<Student>();

        private void Awake()
        {
            signalIntegrity = GetComponent<SignalIntegrityHandler>();

            signalIntegrity.Add(GameSignals.ADD_GRADUATE, AddGraduate);
        }

        void AddGraduate(Common.Signal.ISignalParameters parameters)
        {
            Student student = parameters.GetParameter("Student") as Student;

            // The object is deactivated, not destroyed, so the student stays referenced in
            // graduates.
            student.gameObject.Deactivate();

            graduates.Add(student);
        }
        

        public override void Serialize(XmlWriter writer)
        {
        }

        public override void Deserialize(SimpleXmlNode node)
        {
        }
    }
}
