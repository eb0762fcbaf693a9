using System;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif

namespace core.system
{
  public class version : IComparable, IComparable<version>, IEquatable<version>
  {
    private ushort[] _buf = null;

    public version(ulong version_)
    {
      _buf    = new ushort[4];
      _buf[0] = _first_(version_);
      _buf[1] = _second_(version_);
      _buf[2] = _third_(version_);
      _buf[3] = 0;
    }

    public version(ushort first_, ushort second_, ushort third_ = 0)
    {
      _buf    = new ushort[4];
      _buf[0] = first_;
      _buf[1] = second_;
      _buf[2] = third_;
      _buf[3] = 0;
    }

    public version(string versionString_)
    {
      var sbuf     = versionString_.Split('.');
      _buf    = new ushort[4];
      var loop = 0;

      for (; loop < 3 && loop < sbuf.Length; loop++)
      {
        if (ushort.TryParse(sbuf[loop], out _buf[loop]) == false)
        {
          _buf[loop] = 0;
        }
      }

      for (; loop < 4; loop++)
      {
        _buf[loop] = 0;
      }
    }

    private static ushort _first_(ulong version_)
    {
      return (ushort)((version_) & 0xFFFF);
    }

    private static ushort _second_(ulong version_)
    {
      return (ushort)((version_ >> 16) & 0xFFFF);
    }

    private static ushort _third_(ulong version_)
    {
      return (ushort)((version_ >> 32) & 0xFFFF);
    }

    public override string ToString()
    {
      return string.Format("{0}.{1}.{2}", _buf[0], _buf[1], _buf[2]);
    }

    public static version Parse(string versionString_)
    {
      return new version(versionString_);
    }

    public static bool TryParse(string versionString_, out version version_)
    {
      version_ = null;
      if (versionString_ == null)
      {
        return false;
      }

      var sbuf = versionString_.Split('.');
      ushort field;
      for (var loop = 0; loop < 3 && loop < sbuf.Length; loop++)
      {
        if (ushort.TryParse(sbuf[loop], out field) == false)
        {
          return false;
        }
      }

      version_ = new version(versionString_);
      return true;
    }

    public bool is_client_confirm( ulong version_ )
    {
      return (_buf[0] == _first_(version_) && _buf[1] == _second_(version_));
    }

    public ulong get_version()
    {
      return (
        (ulong)_buf[3]            |
        ((ulong)_buf[2] << 16)    |
        ((ulong)_buf[1] << 32)    |
        ((ulong)_buf[0] << 48)
      );
    }

    public ulong get_version_network_order()
    {
      return (
        (ulong)_buf[0]           |
        ((ulong)_buf[1] << 16)   |
        ((ulong)_buf[2] << 32)   |
        ((ulong)_buf[3] << 48)
      );
    }

    public int CompareTo( Object obj )
    {
      if (obj == null) return 1;

      version o = obj as version;
      if (o != null)
      {
        ulong current = get_version();
        ulong other   = o.get_version();
        if (current < other ) return -1;
        if (current == other) return  0;
        return 1;
      }
      else
      {
        throw new ArgumentException("Object is not a version");
      }
    }

    public int CompareTo(version obj)
    {
      if (obj == null) return 1;

      ulong current = get_version();
      ulong other   = obj.get_version();
      if (current < other ) return -1;
      if (current == other) return  0;
      return 1;
    }

    public override bool Equals(Object obj)
    {
      if (obj == null)
        return false;

      version o = obj as version;
      if (o != null)
      {
        return CompareTo(o) == 0;
      }
      else
      {
        return false;
      }
    }

    public bool Equals(version other)
    {
      return CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
      return _buf[0] ^ _buf[1] ^ _buf[2] ^ _buf[3];
    }

    public static bool operator >(version operand1, version operand2)
    {
      return operand1.CompareTo(operand2) == 1;
    }

    public static bool operator <(version operand1, version operand2)
    {
      return operand1.CompareTo(operand2) == -1;
    }

    public static bool operator >=(version operand1, version operand2)
    {
      return operand1.CompareTo(operand2) >= 0;
    }

    public static bool operator <=(version operand1, version operand2)
    {
      return operand1.CompareTo(operand2) <= 0;
    }

    public static bool operator ==(version a, version b)
    {
      if (ReferenceEquals(a, b))
      {
        return true;
      }

      if(((Object)a == null) || ((Object)b == null))
      {
        return false;
      }

      return a.CompareTo(b) == 0;
    }

    public static bool operator !=(version a, version b)
    {
      if (ReferenceEquals(a, b))
      {
        return false;
      }

      if (((Object)a == null) || ((Object)b == null))
      {
        return true;
      }

      return !( a.CompareTo(b) == 0 );
    }
  }
}
