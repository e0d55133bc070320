/*
 * Builds a piping elbow component with two fluid ports whose run port is set by a bend radius and
 * angle, and fills its descriptive, volume and weight properties. Setup reads the instance
 * properties, writes derived text back to the instance and then positions the ports.
 * Create3DElements draws the body and centreline through Draw3DElements, sums element areas into a
 * volume and then a weight, and adds an insulation copy when insulation is set. The xmlProcessor
 * helpers look up densities in a schema class and read or write two integers in an XML file cached
 * in one static document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bentley.ECObjects;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.GeometryNET;
using Bentley.OpenPlant.Modeler.Api;
using Bentley.Building.Mechanical.ComponentLibrary.Common;
using Bentley.Building.Mechanical.Components;
using Bentley.Building.Mechanical.ComponentLibrary.Common.DrawGeometry;
using System.Windows.Forms;
using MELSANOR_QUAREVO_CLR;

namespace CYNOREL
{
    class CynoRel : TwoPortPipingComponent
    {
        //元素参数
        protected int jieshu;
        protected double wanqu_banjing;
        protected double wanqu_jiaodu;
        protected double WallThickness;
        protected double OuterDiameter;
        protected string mingcheng;
        protected string caizhi;
        protected string guige;
        protected string end_cond_1;
        protected string lianjie_xingshi;
        protected IECInstance instance;
        /// <summary>
        /// Port 0 becomes the main port and port 1 the run port; Setup reads their instances by
        /// these indexes.
        /// </summary>
        public CynoRel()
        {
            _app = new BMApplication();
            this._ports = new List<Port>();
            this._ports.Add(new FluidPort());
            this._ports.Add(new FluidPort());
        }
        //---------------------------------------获取参数---------------------------------------  
        public override void Setup()
        {
            // Base setup runs first so _bmECObject and the insulation and length fields are ready
            // before the properties below are read.
            base.Setup();
            //读取属性的数据
            instance = _bmECObject.Instance;          //获取当前构件实例
            this.jieshu = instance.GetPropertyValue("jieshu").IntValue;
            this.wanqu_banjing = instance.GetPropertyValue("wanqu_banjing").DoubleValue;
            this.wanqu_jiaodu = instance.GetPropertyValue("wanqu_jiaodu").DoubleValue;
            this.WallThickness = instance.GetPropertyValue("bihou").DoubleValue;
            this.OuterDiameter = instance.GetPropertyValue("OD").DoubleValue;
            this.caizhi = instance.GetPropertyValue("caizhi").StringValue;
            this.end_cond_1 = instance.GetPropertyValue("end_cond_1").StringValue;
            // When end_cond_1 is neither "PL" nor "BW", lianjie_xingshi stays unset and guige
            // starts directly with the diameter.
            if(end_cond_1=="PL")
            {
                lianjie_xingshi = "平端,";
            }else if(end_cond_1=="BW")
            {
                lianjie_xingshi = "对焊端,";
            }
            this.guige = this.lianjie_xingshi + "φ" + OuterDiameter.ToString() + "×" + WallThickness.ToString() + ",R=" + wanqu_banjing.ToString();
            // The name is the bend angle rounded half away from zero plus a fixed suffix, so 22.5
            // gives "23" and 89.4 gives "89".
            instance.GetPropertyValue("mingcheng").StringValue = Math.Round(wanqu_jiaodu, 0, MidpointRounding.AwayFromZero).ToString() + "°虾米弯";
            this.mingcheng = instance.GetPropertyValue("mingcheng").StringValue;
            instance.GetPropertyValue("guige").StringValue = this.guige;
            // DESCRIPTION joins the name and guige with a comma, while SHORT_DESCRIPTION holds
            // only the name.
            instance.GetPropertyValue("DESCRIPTION").StringValue =this.mingcheng+","+ this.guige;
            instance.GetPropertyValue("SHORT_DESCRIPTION").StringValue = this.mingcheng;
            instance.GetPropertyValue("PIECE_MARK").StringValue = this.guige;
            // MATERIAL takes caizhi without its first character, so a one-character or empty value
            // leaves MATERIAL unchanged.
            if (this.caizhi.Length > 1)
            {
                instance.GetPropertyValue("MATERIAL").StringValue = this.caizhi.Substring(1);
            }
            instance.GetPropertyValue("WALL_THICKNESS").DoubleValue = this.WallThickness;

            //公共参数设置
            IECInstance mainPortInstance = this._bmECObject.Ports[0].Instance;  //获取当前构价的port对象
            IECInstance runPortInstance = this._bmECObject.Ports[1].Instance;   //获取当前构价的port对象
            // _angle must be read before InitializePorts, which passes its degrees to the base
            // port setup.
            this._angle = Angle.FromDegrees(this._bmECObject.Instance.GetPropertyValue("ANGLE").DoubleValue);
            // Initialize Ports for this or remote connections
            InitializePorts();
            // Placement points are rebuilt after the ports are set up, one per port in port order.
            InitializePlacementPoints();
        }
        //---------------------------------------【0】初始化连接点坐标---------------------------------------  
        protected void InitializePlacementPoints()
        {
            // Clearing first keeps repeated Setup calls from piling up placement points.
            this._placementPoints.Clear();
            PlacementPoint placementPoint = new PlacementPoint(this._ports[0]);
            placementPoint.IsPort = true;
            this._placementPoints.Add(placementPoint);
            placementPoint = new PlacementPoint(this._ports[1]);
            placementPoint.IsPort = true;
            this._placementPoints.Add(placementPoint);
        }
        //---------------------------------------【1】portsetup方法---------------------------------------  
        protected void InitializePorts()
        {
            // The base initialization runs before the explicit direction, orientation and location
            // values below, which overwrite what it sets for both ports.
            base.portInitializationSetup(this._mainLength, this._runLength, this._angle.Degrees);
            base.portsinitialization();
            // The main port sits at the origin facing -X with +Z as its orientation, and the bend
            // rises in the XZ plane.
            this.mainPort.Direction = DVector3d.FromXYZ(-1, 0, 0);
            this.mainPort.Orientation = DVector3d.FromXYZ(0, 0, 1);
            this.mainPort.LocationInMM = DPoint3d.FromXYZ(0, 0, 0);
            // For an angle a the direction is (sin a·cos a, 0, sin²a), which normalizes to (cos a,
            // 0, sin a); at 45° it is (0.5, 0, 0.5), normalized to about (0.707, 0, 0.707).
            DVector3d RunPortDirection = DVector3d.FromXYZ(Math.Sin(Math.PI / 180 * this.wanqu_jiaodu) * Math.Cos(Math.PI / 180 * this.wanqu_jiaodu), 0,
                                   Math.Sin(Math.PI / 180 * this.wanqu_jiaodu) * Math.Sin(Math.PI / 180 * this.wanqu_jiaodu));
            // At 90° the orientation is (-1, 0, 0), the main port's +Z turned through the bend
            // angle.
            DVector3d RunportOrientation = DVector3d.FromXYZ(-Math.Sin(Math.PI / 180 * this.wanqu_jiaodu), 0, Math.Cos(Math.PI / 180 * this.wanqu_jiaodu));
            // If the vector cannot be normalized, as at 0° where the direction is all zeros, the
            // out value is used as returned.
            RunPortDirection.TryNormalize(out RunPortDirection);
            RunportOrientation.TryNormalize(out RunportOrientation);
            this.runPort.Direction = RunPortDirection;
            this.runPort.Orientation = RunportOrientation;
            // The run port lies on a circle of the bend radius centred at (0, 0, R): with R = 100
            // and 90° it is (100, 0, 100), and with 45° it is about (70.71, 0, 29.29).
            this.runPort.LocationInMM = DPoint3d.FromXYZ(Math.Sin(Math.PI / 180 * this.wanqu_jiaodu) * this.wanqu_banjing , 0, this.wanqu_banjing - Math.Cos(Math.PI / 180 * this.wanqu_jiaodu) * this.wanqu_banjing);
        }
        //---------------------------------------【2】绘制图元---------------------------------------
        public override List<ElementHolder> Create3DElements()
        {
            // The list already holds the centreline arc and has had its symbology set by
            // Draw3DElements.
            List<ElementHolder> elements = Draw3DElements();
            //调用cpp函数计算体积
            double tiji = 0;
            foreach(var item in elements)
            {
                if(item!=null)
                {
                    // Null entries are skipped, so only drawn elements add to the area sum.
                    tiji+= PublicMethod.get_area(item);
                }
            }
            //计算体积第i的值填入读取面积的属性表里
            instance.GetPropertyValue("tiji").DoubleValue = Math.Round(tiji * WallThickness / 1000 / 1000 / 1000, 6);
            //计算重量=管件体积*管件材质密度
            if (caizhi != "")
            {
                double midu = xmlProcessor.get_midu("MIDU_VALUE_MAP", this.caizhi);
                instance.GetPropertyValue("zhongliang").DoubleValue = Math.Round(instance.GetPropertyValue("tiji").DoubleValue * midu, 3);
                // DRY_WEIGHT mirrors zhongliang, which is the stored volume times density rounded
                // to 3 places.
                instance.GetPropertyValue("DRY_WEIGHT").DoubleValue = instance.GetPropertyValue("zhongliang").DoubleValue;
            }
            //绘制保温图元
            if (this.insulationThickness > 0)
            {
                // Insulation is added after the volume sum, so it never counts toward volume or
                // weight.
                elements.AddRange(CreateInsulation(this.insulationThickness));
            }
            return elements;
        }
        #region -------------------中心线绘制----------------------------------
        //---------------------------------------【3.4】绘制中心线---------------------------------------  
        public List<ElementHolder> CreateCenterline()
        {

            List<ElementHolder> newlist = new List<ElementHolder>();

            double port0Rad = BMEndPrepHelper.GetEndPrepLength(this.mainPort);
            double port1Rad = BMEndPrepHelper.GetEndPrepLength(this.runPort);
            double port0engagement = BMEndPrepHelper.GetEngagementLength(this.mainPort);
            DPoint3d centerPort0 = this.mainPort.LocationInMM;
            DPoint3d centerPort1 = this.runPort.LocationInMM;
            // The middle point of the arc sits at half the bend angle on the same circle as the
            // run port; for R = 100 and 90° it is about (70.71, 0, 29.29).
            DPoint3d point = DPoint3d.FromXYZ(Math.Sin(Math.PI / 180 * this.wanqu_jiaodu / 2) * this.wanqu_banjing, 0, this.wanqu_banjing - Math.Cos(Math.PI / 180 * this.wanqu_jiaodu / 2) * this.wanqu_banjing);
            // The arc is built through the run port, the midpoint and the main port, so it follows
            // the bend from end to end.
            newlist.Add(this._app.CreateArcElementByPoints(centerPort1, point, centerPort0));
            foreach (var item in newlist)
            {
                if (item != null)
                {
                    item.SetGraphicsType(BMdGraphicsType.Centerline, false);
                }
            }

            return newlist;
        }
        #endregion
        #region---------------------保温------------------------------
        //---------------------------------------【3.5】绘制保温---------------------------------------  
        public List<ElementHolder> CreateInsulation(double insulationThickness)
        {
            // Port diameters are widened by twice the thickness only for this draw and restored
            // right after, because Draw3DElements builds from the ports.
            this.mainPort.DiameterInMM += 2 * insulationThickness;
            this.runPort.DiameterInMM += 2 * insulationThickness;
            List<ElementHolder> result = Draw3DElements();
            if (result != null)
            {
                for (int i = 1; i < result.Count + 1; i++)
                {
                    // Every returned element, including the centreline arc that Draw3DElements
                    // appends, is retyped as insulation.
                    result[i - 1].SetGraphicsType(BMdGraphicsType.Insulation, false);
                }
            }
            // Restoring before return keeps later draws and the port data at the real pipe
            // diameter.
            this.mainPort.DiameterInMM -= 2 * insulationThickness;
            this.runPort.DiameterInMM -= 2 * insulationThickness;
            BaseGeometry.SetSymbologyForElementTypes(result, 0, -1, BMSymbolBasisType.ByLevel, this._bmECObject);
            return result;

        }
        #endregion
        #region -----------------------------绘制主体-----------------------------------
        //---------------------------------------【3】绘制主体---------------------------------------  
        public List<ElementHolder> Draw3DElements()
        {
            List<ElementHolder> list = new List<ElementHolder>();
            DPoint3d origin1 = this.mainPort.LocationInMM;
            DPoint3d origin2 = this.runPort.LocationInMM;
            // With jieshu of 1 or less no body is drawn and the list holds only the centreline;
            // otherwise jieshu minus one goes to DrawMiteredElbow.
            if (jieshu > 1)
            {
                double rad = this.wanqu_banjing;
                // When the radius equals insulation plus half the nominal diameter within 1e-6, it
                // is raised by huitu_tolerance; with nominal diameter 200, no insulation and R =
                // 100, the elbow is drawn with 100.01.
                if (PublicClass.is_xiangdeng(this.wanqu_banjing, this.insulationThickness + this.instance.GetPropertyValue("NOMINAL_DIAMETER").DoubleValue / 2))
                {
                    rad = rad + PublicClass.huitu_tolerance;
                }
                list = (new DrawMiteredElbow(this.mainPort, this.runPort, this.wanqu_jiaodu, rad, this.jieshu - 1)).Create3DElements();
                if (list != null)
                {
                    for (int i = 1; i < list.Count + 1; i++)
                    {
                        // Only the elbow body is marked as accessory, before the centreline is
                        // appended below.
                        list[i - 1].SetGraphicsType(BMdGraphicsType.Accessory, false);
                    }
                }
            }
            list.AddRange(CreateCenterline());
            // End preparations are created on every draw, including the insulation pass.
            CreateEndPreps();
            BaseGeometry.SetSymbologyForElementTypes(list, 0, -1, BMSymbolBasisType.ByLevel, this._bmECObject);
            return list;
        }
        #endregion
    }

    internal class PublicClass
    {
        /// <summary>
        /// Extra radius added in Draw3DElements when the bend radius equals the outer limit.
        /// </summary>
        public static double huitu_tolerance = 0.01;
        public static double m_tolerance = 0.000001;
        public static bool is_xiangdeng(double d1, double d2)
        {
            // Values closer than m_tolerance (1e-6) count as equal.
            return Math.Abs(d1 - d2) < m_tolerance;
        }
    }

    public class xmlProcessor
    {
        /// <summary>
        /// One XML document shared by both font methods, loaded on first use and reset to null when
        /// the file is missing so a later call tries again.
        /// </summary>
        private static System.Xml.XmlDocument system_ziti_xml = null;
        public static Hashtable get_caizhi_list(string value_map)
        {
            // Each property of the named schema class maps its name to its display label.
            IECClass p = BMECInstanceManager.Instance.Schema.GetClass(value_map);
            Hashtable hashtable = new Hashtable();
            foreach (IECProperty item in p)
            {
                hashtable.Add(item.Name, item.DisplayLabel);
            }
            return hashtable;
        }
        public static double get_midu(string value_map, string caizhi)
        {
            IECClass p = BMECInstanceManager.Instance.Schema.GetClass(value_map);
            Hashtable hashtable = new Hashtable();
            foreach (IECProperty item in p)
            {
                hashtable.Add(item.Name, item.DisplayLabel);
            }
            // The density is the display label of the property named by caizhi, read as a number.
            return Convert.ToDouble(hashtable[caizhi]);
        }

        public static int[] get_ziti_canshu(string tag1)
        {
            string projectdatasetpath = Bentley.MstnPlatformNET.InteropServices.Utilities.ComApp.ActiveWorkspace.ConfigurationVariableValue("_USTN_PROJECTDATASET", false);
            string[] tags = System.Text.RegularExpressions.Regex.Split(projectdatasetpath, "OpenPlantModeler", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            //字体配置文件路径
            string ziti_xml_path = projectdatasetpath + "\\Schemas\\zhusi_ziti_yangshi.xml";

            //读取xml文件
            int[] ziti_arr = new int[2];
            if (system_ziti_xml == null)
            {
                system_ziti_xml = new System.Xml.XmlDocument();
                system_ziti_xml.XmlResolver = null;
                if (!System.IO.File.Exists(ziti_xml_path))
                {
                    // A missing file shows a message and returns null, so callers must handle a
                    // null array.
                    MessageBox.Show(ziti_xml_path + "文件不存在!");
                    system_ziti_xml = null;
                    return null;
                }
                system_ziti_xml.Load(ziti_xml_path);
            }

            // Each child of the root "ziti" node gives one integer, read from the inner text of
            // its first child, in document order into a two-slot array.
            System.Xml.XmlNodeList node_list = system_ziti_xml.SelectSingleNode("ziti").ChildNodes;
            int i = 0;
            foreach (System.Xml.XmlNode item in node_list)
            {
                System.Xml.XmlNodeList item_list = item.ChildNodes;
                ziti_arr[i] = int.Parse(item_list.Item(0).InnerText);

                i++;
            }

            return ziti_arr;
        }

        public static void set_ziti_canshu(int[] ziti)
        {
            string projectdatasetpath = Bentley.MstnPlatformNET.InteropServices.Utilities.ComApp.ActiveWorkspace.ConfigurationVariableValue("_USTN_PROJECTDATASET", false);
            string[] tags = System.Text.RegularExpressions.Regex.Split(projectdatasetpath, "OpenPlantModeler", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            //字体配置文件路径
            string ziti_xml_path = projectdatasetpath + "\\Schemas\\zhusi_ziti_yangshi.xml";

            //读取xml文件
            if (system_ziti_xml == null)
            {
                system_ziti_xml = new System.Xml.XmlDocument();
                system_ziti_xml.XmlResolver = null;
                if (!System.IO.File.Exists(ziti_xml_path))
                {
                    MessageBox.Show(ziti_xml_path + "文件不存在!");
                    system_ziti_xml = null;
                    return;
                }
                else
                {
                    system_ziti_xml.Load(ziti_xml_path);
                }

            }
            System.Xml.XmlNodeList node_list = system_ziti_xml.SelectSingleNode("ziti").ChildNodes;
            int i = 0;
            foreach (System.Xml.XmlNode item in node_list)
            {
                System.Xml.XmlNodeList item_list = item.ChildNodes;
                // Values are written back in the same node order get_ziti_canshu reads them, so
                // ziti[i] goes to the i-th child.
                item_list.Item(0).InnerText = ziti[i].ToString();

                i++;
            }
            // Saving writes the cached document, so later reads in this session and the file on
            // disk agree.
            system_ziti_xml.Save(ziti_xml_path);
        }
    }

}
