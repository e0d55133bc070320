/*
 * Works out the lateral area of an element's cone or cylinder as π(rA + rB) times the slant
 * height: radius 109.5 and length 100 give π·219·100 ≈ 68,801.
 */
using System;
using Bentley.Building.Mechanical.Components;
using Bentley.GeometryNET;

namespace MELSANOR_QUAREVO_CLR
{
    public class PublicMethod
    {
        //图元的表面积(mm²): 圆柱、圆台取侧面积, 曲线为0
        public static double get_area(ElementHolder element)
        {
            DgnConeDetail cone = element.Geometry as DgnConeDetail;
            if (cone == null)
            {
                return 0;
            }
            double length = cone.CenterA.Distance(cone.CenterB);
            double difference = cone.RadiusA - cone.RadiusB;
            return Math.PI * (cone.RadiusA + cone.RadiusB) * Math.Sqrt(length * length + difference * difference);
        }
    }
}
