/*
 * Exposes a COM-visible class with a string echo, an int property, GUID generation and
 * reflection-built reports on its own ProgId, Guid and assembly, and raises a farFuncX event to
 * COM event sinks through the ITestEvt dispatch interface. COM clients subscribe through the
 * source interface named on the class, and evtTest fires the event to every attached handler.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace XXX
{
    /// <summary>
    /// Dispatch-only, so sinks are called late-bound by the DispId below.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITestEvt
    {
        [DispId(0x1)]
        void farFuncX(int num);
    }

    [ProgId("ZZZ.yyy"), Guid("4805B120-CC73-4709-B862-38E397C21B4C")]
    [ComSourceInterfaces(typeof(ITestEvt))]
    public class Test
    {
        public event TDelegate1 farFuncX;
        
        public delegate void TDelegate1(int num) ;
        
        public void evtTest(int num)
        {
            // With no subscribers the event is null and nothing is called.
            if (this.farFuncX != null) this.farFuncX(num);
        }
        
        public string methodX(string str)
        {
            return (str);
        }
        
        public int propX { get { return X; } set { X = value; } }
        
        public string getNewGuid(string fmt)
        { 
            // With fmt "N", a value such as 32 hex digits without hyphens comes back; an
            // unrecognised specifier makes ToString throw FormatException.
            return(Guid.NewGuid().ToString(fmt));
        }

        public string getClsid()
        {
            Attribute att = Attribute.GetCustomAttribute(typeof(Test), typeof(GuidAttribute));
            if (att == null) return ("");
            return( ((GuidAttribute) att).Value );
        }

        public string getPlogId()
        {
            Attribute att = Attribute.GetCustomAttribute(typeof(Test), typeof(ProgIdAttribute));
            if (att == null) return ("");
            return( ((ProgIdAttribute) att).Value);
        }
        
        public string getInfo1()
        {
            string result = "";
            Attribute att = Attribute.GetCustomAttribute(typeof(Test), typeof(ProgIdAttribute));
            if (att != null) result += "ProgId: " + ((ProgIdAttribute) att).Value + "\n";
            result += "class: " + typeof(Test).ToString() + "\n";
            att = Attribute.GetCustomAttribute(typeof(Test), typeof(GuidAttribute));
            // Unlike the earlier lines, the Guid line gets no trailing newline.
            if (att != null) result += "Guid: " + ((GuidAttribute) att).Value;
            return (result);            
        }
        
        public string getInfo2()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string result = asm.FullName + "\n" + asm.CodeBase + "\n" + asm.Location + "\n";
            result += "----\n";
            Attribute att = Attribute.GetCustomAttribute(asm, typeof(GuidAttribute));
            if (att != null) result += ((GuidAttribute) att).Value + "\n";
            result += "----\n";
            // Only the type name of each assembly attribute is listed, not its value.
            Attribute[] atts = Attribute.GetCustomAttributes(asm);
            foreach (Attribute attr in atts)
            {
                result += attr.GetType().ToString() + "\n";
            }
            return (result);
        }
        
        private int X = 0;
        public Test() {}        
    }
}
