/*
 * Creates data-access objects by reflection from a class name, joining a configured namespace
 * prefix with the name and loading a configured assembly; each method call then runs on a fresh
 * instance.
 */
using System.Reflection;
using TierGenerator.Config;

namespace TierGenerator.DalFactory
{
	public class DalManager
	{	
		private static readonly DalManager _instance = new DalManager();
		
        private DalManager(){}

        public static object CreateInstance(string className)
        {
	        // The prefix is joined as-is, so it needs its trailing dot: "X." plus "Order" gives
	        // "X.Order".
	        string spaceName = ApplicationSettingHandler.GetApplicationSetting( "DataAccessLayerNamecpace" ) + className;
            System.Reflection.Assembly assembly = System.Reflection.Assembly.Load( ApplicationSettingHandler.GetApplicationSetting( "DataAccessLayerAssembly" ) ) ;
            
	        // Assembly.CreateInstance returns null when no type of that full name exists.
	        object obj = assembly.CreateInstance( spaceName );

	        return obj;
        }


        public static void ExecuteVoidMethod( string className, string methodName, ref object[] prm )
        {
            object obj = CreateInstance( className ) ;
            MethodInfo method = obj.GetType().GetMethod( methodName );
            // Invoke writes values for ref and out parameters back into the prm array.
            method.Invoke( obj, prm );
        }

        public static object ExecuteMethod( string className, string methodName, ref object[] prm )
        {
            object obj = CreateInstance( className );
            MethodInfo method = obj.GetType().GetMethod( methodName );
            return method.Invoke( obj, prm );
        }


	}
}
