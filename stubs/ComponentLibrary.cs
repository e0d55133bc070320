// Stand-in for the CAD program's API (OpenPlant Modeler's component library), which cannot be had here:
// the two-port piping component that the CAD program loads, its ports, and the mitered elbow drawing.
using System;
using System.Collections.Generic;
using Bentley.Building.Mechanical.Components;
using Bentley.ECObjects.Instance;
using Bentley.GeometryNET;
using Bentley.OpenPlant.Modeler.Api;

namespace Bentley.Building.Mechanical.ComponentLibrary.Common
{
    public class Port
    {
        public DVector3d Direction { get; set; }
        public DVector3d Orientation { get; set; }
        public DPoint3d LocationInMM { get; set; }
        public double DiameterInMM { get; set; }
    }

    public class FluidPort : Port
    {
    }

    public class PlacementPoint
    {
        public PlacementPoint(Port port)
        {
            Port = port;
        }
        public Port Port { get; private set; }
        public bool IsPort { get; set; }
    }

    public enum BMSymbolBasisType
    {
        ByLevel
    }

    // Symbology is for the display: nothing to set here.
    public static class BaseGeometry
    {
        public static void SetSymbologyForElementTypes(List<ElementHolder> elements, int color, int weight, BMSymbolBasisType basis, BMECObject ecObject)
        {
        }
    }

    public abstract class TwoPortPipingComponent
    {
        protected BMApplication _app;
        protected List<Port> _ports;
        protected Angle _angle;
        protected List<PlacementPoint> _placementPoints = new List<PlacementPoint>();
        protected double _mainLength;
        protected double _runLength;
        protected double insulationThickness;
        // set and read by the CAD program
        public BMECObject _bmECObject;
        public Port mainPort;
        public Port runPort;

        // the port diameters and the insulation thickness of the component's instance
        public virtual void Setup()
        {
            IECInstance instance = _bmECObject.Instance;
            foreach (Port port in _ports)
            {
                port.DiameterInMM = instance.GetPropertyValue("OUTSIDE_DIAMETER").DoubleValue;
            }
            insulationThickness = instance.GetPropertyValue("INSULATION_THICKNESS").DoubleValue;
        }
        // the component lays its ports itself
        protected void portInitializationSetup(double mainLength, double runLength, double angleDegrees)
        {
        }
        protected void portsinitialization()
        {
            mainPort = _ports[0];
            runPort = _ports[1];
        }
        // no end preparations here
        protected void CreateEndPreps()
        {
        }
        public abstract List<ElementHolder> Create3DElements();
    }
}

namespace Bentley.Building.Mechanical.ComponentLibrary.Common.DrawGeometry
{
    // segments + 1 pieces of the main port's diameter from the main port towards the run port:
    // a half piece at each end, each joint turning angle / segments.
    public class DrawMiteredElbow
    {
        private readonly Port mainPort;
        private readonly Port runPort;
        private readonly double angle;
        private readonly double radius;
        private readonly int segments;
        public DrawMiteredElbow(Port mainPort, Port runPort, double angle, double radius, int segments)
        {
            this.mainPort = mainPort;
            this.runPort = runPort;
            this.angle = angle;
            this.radius = radius;
            this.segments = segments;
        }
        public List<ElementHolder> Create3DElements()
        {
            double step = angle / segments * Math.PI / 180;
            double half = radius * Math.Tan(step / 2);
            double pieceRadius = mainPort.DiameterInMM / 2;
            DPoint3d start = mainPort.LocationInMM;
            DPoint3d end = runPort.LocationInMM;
            // heading into the elbow, and the way it turns: towards the run port, square to that heading
            double[] heading = { -mainPort.Direction.X, -mainPort.Direction.Y, -mainPort.Direction.Z };
            double[] turn = { end.X - start.X, end.Y - start.Y, end.Z - start.Z };
            double along = turn[0] * heading[0] + turn[1] * heading[1] + turn[2] * heading[2];
            DVector3d side;
            DVector3d.FromXYZ(turn[0] - along * heading[0], turn[1] - along * heading[1], turn[2] - along * heading[2]).TryNormalize(out side);
            double[] sideway = { side.X, side.Y, side.Z };
            double[] point = { start.X, start.Y, start.Z };
            List<ElementHolder> pieces = new List<ElementHolder>();
            for (int k = 0; k <= segments; k++)
            {
                double length = (k == 0 || k == segments ? 1 : 2) * half;
                double[] next = new double[3];
                for (int i = 0; i < 3; i++)
                {
                    next[i] = point[i] + length * (Math.Cos(k * step) * heading[i] + Math.Sin(k * step) * sideway[i]);
                }
                pieces.Add(new ElementHolder(new DgnConeDetail(DPoint3d.FromXYZ(point[0], point[1], point[2]), DPoint3d.FromXYZ(next[0], next[1], next[2]), pieceRadius, pieceRadius)));
                point = next;
            }
            return pieces;
        }
    }
}
