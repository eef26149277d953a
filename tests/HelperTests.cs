using System.Collections.Generic;
using IdentifierExtensions;
using LinqExtensions;
using StringExt;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void IdentifiersMapToEnumMembersAndBack()
    {
        Assert.Equal(FarmStorageType.Corn, "PROD_CORN".ParseIdentifierEnum<FarmStorageType>());
        Assert.Equal("PROD_STRAW", FarmStorageType.Straw.GetIdentifier());
        Assert.Equal(default(FarmStorageType), "PROD_UNKNOWN".ParseIdentifierEnum<FarmStorageType>());
    }

    [Fact]
    public void HexColoursParseWithAndWithoutAlpha()
    {
        Assert.True(StringUtil.TryParseHexToColor("#FF8000", out Color orange));
        Assert.Equal(new Color(1f, 128 / 255f, 0f, 1f), orange);
        Assert.True(StringUtil.TryParseHexToColor("00FF0080", out Color green));
        Assert.Equal(128 / 255f, green.a, 4);
        Assert.False(StringUtil.TryParseHexToColor("cyan", out _));
    }

    [Fact]
    public void LinqHelpersTreatNullAsEmpty()
    {
        List<string> none = null;
        Assert.False(none.AnySafe());
        Assert.Empty(none.WhereSafeList(i => true));
        Assert.Empty(none.SelectSafeList(i => i.Length));
        var required = new[] { "TRACTOR", "PLOW" };
        Assert.False(required.ExceptSafe(new List<string> { "PLOW", "TRACTOR", "SOWER" }).AnySafe());
        Assert.Equal(new[] { "PLOW" }, required.ExceptSafe(new[] { "TRACTOR" }).ToListSafe());
    }

    [Fact]
    public void IPAddressesConvertBothWays()
    {
        Assert.Equal(0xC0A80114u, TSNetwork.IPStringToUInt("192.168.1.20"));
        Assert.Equal("192.168.1.20", TSNetwork.IPUIntToString(0xC0A80114u));
        Assert.Equal(4, TSNetwork.LocalIPAddress.Split('.').Length);
    }
}
