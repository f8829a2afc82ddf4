/*
 * Reads descriptive metadata of one assembly, either the executing assembly or the one that
 * defines a given type. Attribute-backed properties go through the generic lookup, which returns
 * the first matching attribute and throws when none is declared. Version properties come from the
 * assembly name. The file properties read the Win32 version resource of the assembly's file on
 * disk.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;   //for Guid

namespace NetConnectTest
{


internal class AssemblyInfoHelper
{

    /// <summary>
    /// Static, so all instances share it: each constructor call replaces the assembly that every
    /// existing instance reads from.
    /// </summary>
    private static Assembly m_Assembly;

    public AssemblyInfoHelper()
    {
      m_Assembly = Assembly.GetExecutingAssembly();
    }

    public AssemblyInfoHelper(System.Type type)
    {
      m_Assembly = Assembly.GetAssembly(type);
    }

    private T CustomAttributes<T>() where T : Attribute
    {
      // Passing false for inherit means only attributes declared on the assembly itself count; if
      // several are returned, the first is used.
      object[] attributes = m_Assembly.GetCustomAttributes(typeof(T), false);
      if (attributes != null && attributes.Length > 0)
      {
        return (T)attributes[0];
      }

      // Reached when the assembly declares no such attribute, so each attribute property throws
      // here instead of returning null or an empty string.
      throw new InvalidOperationException();
    }

    public string Title
    {
      get
      {
        return CustomAttributes<AssemblyTitleAttribute>().Title;
      }
    }

    public string Description
    {
      get
      {
        return CustomAttributes<AssemblyDescriptionAttribute>().Description;
      }
    }

    public string Company
    {
      get
      {
        return CustomAttributes<AssemblyCompanyAttribute>().Company;
      }
    }

    public string Product
    {
      get
      {
        return CustomAttributes<AssemblyProductAttribute>().Product;
      }
    }

    public string Copyright
    {
      get
      {
        return CustomAttributes<AssemblyCopyrightAttribute>().Copyright;
      }
    }

    public string Trademark
    {
      get
      {
        return CustomAttributes<AssemblyTrademarkAttribute>().Trademark;
      }
    }
    public string AssemblyVersionAsString
    {
      get
      {
        return m_Assembly.GetName().Version.ToString();
      }
    }
    public Version AssemblyVersion
    {
      get
      {
        return m_Assembly.GetName().Version;
      }
    }
    public string FileVersion
    {
      get
      {
        // Reads the version resource of the file at the assembly's location, which can differ from
        // the assembly version above.
        System.Diagnostics.FileVersionInfo _FVInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(m_Assembly.Location);
        return _FVInfo.FileVersion;
      }
    }

    public string Guid
      {
      get
      {
        return CustomAttributes<GuidAttribute>().Value;
      }
    }

    /// <returns>OriginalFilename as in Resources</returns>
    public string FileName
        {
      get
      {
        System.Diagnostics.FileVersionInfo _FVInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(m_Assembly.Location);
        return _FVInfo.OriginalFilename;
      }
    }

    public string FilePath
        {
      get
      {
        System.Diagnostics.FileVersionInfo _FVInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(m_Assembly.Location);
        return _FVInfo.FileName;
      }
    }

  }


}
