// Stand-in for the CAD program's API (OpenPlant Modeler on MicroStation), which cannot be had here:
// the component's EC object, the project's schema and configuration, and the elements drawn.
using System;
using System.Collections.Generic;
using System.IO;
using Bentley.Building.Mechanical.ComponentLibrary.Common;
using Bentley.Building.Mechanical.Components;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.GeometryNET;
using Bentley.MstnPlatformNET.InteropServices;

namespace Bentley.OpenPlant.Modeler.Api
{
    public class BMApplication
    {
        // an arc through three points: a curve, kept as its points
        public ElementHolder CreateArcElementByPoints(DPoint3d start, DPoint3d middle, DPoint3d end)
        {
            return new ElementHolder(new[] { start, middle, end });
        }
    }

    public class BMECObject
    {
        public BMECObject(IECInstance instance)
        {
            Instance = instance;
        }
        public IECInstance Instance { get; private set; }
        // the main and the run port; here they carry no EC instance of their own
        public BMECObject[] Ports
        {
            get { return new[] { new BMECObject(null), new BMECObject(null) }; }
        }
    }

    // Ports have no end preparations here.
    public static class BMEndPrepHelper
    {
        public static double GetEndPrepLength(Port port)
        {
            return 0;
        }
        public static double GetEngagementLength(Port port)
        {
            return 0;
        }
    }

    public class BMECInstanceManager
    {
        public static readonly BMECInstanceManager Instance = new BMECInstanceManager();
        private IECSchema schema;
        // the project's schema: the ECSchema file in <_USTN_PROJECTDATASET>/Schemas
        public IECSchema Schema
        {
            get
            {
                if (schema == null)
                {
                    string folder = Path.Combine(Utilities.ComApp.ActiveWorkspace.ConfigurationVariableValue("_USTN_PROJECTDATASET", false), "Schemas");
                    schema = new ECSchema(Directory.GetFiles(folder, "*.ecschema.xml")[0]);
                }
                return schema;
            }
        }
    }
}

namespace Bentley.Building.Mechanical.Components
{
    public enum BMdGraphicsType
    {
        Accessory,
        Centerline,
        Insulation
    }

    public class ElementHolder
    {
        public ElementHolder(object geometry)
        {
            Geometry = geometry;
        }
        public object Geometry { get; private set; }
        public BMdGraphicsType? GraphicsType { get; private set; }
        public void SetGraphicsType(BMdGraphicsType graphicsType, bool keep)
        {
            GraphicsType = graphicsType;
        }
    }
}

namespace Bentley.MstnPlatformNET.InteropServices
{
    public static class Utilities
    {
        public static readonly Application ComApp = new Application();
    }

    public class Application
    {
        public readonly Workspace ActiveWorkspace = new Workspace();
    }

    // The configuration variables are the environment's.
    public class Workspace
    {
        public string ConfigurationVariableValue(string name, bool expand)
        {
            return Environment.GetEnvironmentVariable(name);
        }
    }
}
