/*
 * Loads a filter plugin from an assembly file: the first type whose interfaces include one named
 * "ITgFilter" is built with its parameterless constructor and returned as ITgFilter. Any failure
 * while loading is logged to the Windows event log and gives null. The XML overload reads the path
 * from a "Path" value, loads the filter, lets it initialise itself from the same node and returns
 * it paired with its path.
 */
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Ixmebex.HubConfig
{
  public class TgFilter
  {
    public static ITgFilter LoadFilter(string sPath)
    {
      if (string.IsNullOrEmpty(sPath))
        return null;

      try
      {
        var at = Assembly.LoadFrom(sPath); // Windows probably likes absolute paths ...

        // Interfaces are matched by simple name through TypeFilter, so an interface called
        // ITgFilter in any namespace qualifies.
        var lTypes = from tp in at.GetTypes()
                      let interfaceTypes = tp.FindInterfaces(
                                new TypeFilter(TypeFilter),
                                "ITgFilter")
                      where interfaceTypes.Length > 0
                      select new { tp, interfaceTypes };

        var types = from a in lTypes select a.tp;

        var firstType = types.FirstOrDefault();

        if (firstType == null)
          return null;

        var constructor = firstType.GetConstructor(Type.EmptyTypes);
        if (constructor == null)
          return null;

        // The as cast gives null when the matched type does not implement this program's
        // ITgFilter.
        return constructor.Invoke(null) as ITgFilter;
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
        return null;
      }
    }

    protected static bool TypeFilter(Type t, object criteria) =>
      t.Name == criteria.ToString();

    public static Tuple<string, ITgFilter> LoadFilter(IXmlLoad xl)
    {

      var sPath = xl.Load("Path", "");

      if (string.IsNullOrEmpty(sPath))
        return null;

      var tf = LoadFilter(sPath);

      if (tf == null)
        return null;

      // The filter reads its own settings from the same XML node that held its path.
      tf.Initialise(xl);
      return new Tuple<string, ITgFilter>(sPath, tf);
    }

    protected TgFilter()
    {
    }
  }
}
