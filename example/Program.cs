// Does the CAD program's part when a user places the mitered elbow: makes the CYNOREL instance from
// the loaded schema, fills it from name=value arguments, creates CYNOREL.CynoRel by its class name,
// hands it the instance, calls Setup() and Create3DElements(), and prints what came back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bentley.Building.Mechanical.ComponentLibrary.Common;
using Bentley.Building.Mechanical.Components;
using Bentley.ECObjects.Instance;
using Bentley.GeometryNET;
using Bentley.OpenPlant.Modeler.Api;
using CYNOREL;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Each value is split at its first '=' only, so "a=b=c" sets a to "b=c" and "caizhi=" sets
        /// an empty string; an argument with no '=' leaves pair[1] out of range and throws.
        /// </summary>
        public static TwoPortPipingComponent Place(IEnumerable<string> values, out List<ElementHolder> elements)
        {
            IECInstance instance = BMECInstanceManager.Instance.Schema.GetClass("CYNOREL").CreateInstance();
            foreach (string value in values)
            {
                string[] pair = value.Split(new[] { '=' }, 2);
                instance.GetPropertyValue(pair[0]).StringValue = pair[1];
            }
            // The type is looked up by its full name in the assembly that holds xmlProcessor; if
            // no such type exists, GetType gives null and Activator.CreateInstance throws
            // ArgumentNullException.
            TwoPortPipingComponent component = (TwoPortPipingComponent)Activator.CreateInstance(typeof(xmlProcessor).Assembly.GetType("CYNOREL.CynoRel"));
            // The instance must be attached before Setup, which reads its properties, and Setup
            // must run before Create3DElements.
            component._bmECObject = new BMECObject(instance);
            component.Setup();
            elements = component.Create3DElements();
            return component;
        }

        public static void Main(string[] args)
        {
            List<ElementHolder> elements;
            // Arguments starting with "ziti=" are kept out of the instance; the first of them is
            // applied to the font settings at the end.
            TwoPortPipingComponent component = Place(args.Where(a => !a.StartsWith("ziti=")), out elements);
            foreach (string name in new[] { "mingcheng", "guige", "DESCRIPTION", "MATERIAL", "WALL_THICKNESS", "tiji", "zhongliang", "DRY_WEIGHT" })
            {
                Console.WriteLine(name + " = " + component._bmECObject.Instance.GetPropertyValue(name).StringValue);
            }
            DPoint3d location = component.runPort.LocationInMM;
            DVector3d direction = component.runPort.Direction;
            Console.WriteLine("run port at ({0:0.###}, {1:0.###}, {2:0.###}), direction ({3:0.###}, {4:0.###}, {5:0.###})", location.X, location.Y, location.Z, direction.X, direction.Y, direction.Z);
            // Counts drawn elements per graphics type; elements whose type was never set fall in a
            // group whose null key prints as an empty string.
            foreach (var graphicsType in elements.GroupBy(e => e.GraphicsType))
            {
                Console.WriteLine(graphicsType.Key + " elements: " + graphicsType.Count());
            }
            foreach (DictionaryEntry material in xmlProcessor.get_caizhi_list("MIDU_VALUE_MAP"))
            {
                Console.WriteLine("material " + material.Key + ": " + material.Value + " kg/m³");
            }
            Console.WriteLine("ziti = " + string.Join(",", xmlProcessor.get_ziti_canshu("zhusi")));
            string ziti = args.FirstOrDefault(a => a.StartsWith("ziti="));
            if (ziti != null)
            {
                // "ziti=2,5" gives Substring(5) = "2,5" and the array {2, 5}; a part that is not
                // an integer makes int.Parse throw FormatException.
                xmlProcessor.set_ziti_canshu(ziti.Substring(5).Split(',').Select(int.Parse).ToArray());
                Console.WriteLine("ziti = " + string.Join(",", xmlProcessor.get_ziti_canshu("zhusi")));
            }
        }
    }
}
