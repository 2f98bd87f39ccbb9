// The rules the account screens rest on: the e-mail and password checks, and the social network
// users that the sign-in server's replies carry.
using LitJson;
using Xunit;

public class AccountRuleTests
{
    [Fact]
    public void VerifyEmailWantsANameADomainAndAShortTopLevelDomain()
    {
        // Accepted: dots and a hyphen in the name, a domain ending in a two-letter code, and a
        // bracketed IP address in place of a domain.
        Assert.True(DranenexUser.VerifyEmail("first.last-1@mail.co.kr"));
        Assert.True(DranenexUser.VerifyEmail("a@[10.0.0.1]"));
        // Refused: a seven-letter top-level domain, a domain with no dot, a space in the name, and
        // an empty name.
        Assert.False(DranenexUser.VerifyEmail("a@mail.example"));
        Assert.False(DranenexUser.VerifyEmail("a@mail"));
        Assert.False(DranenexUser.VerifyEmail("a b@mail.test"));
        Assert.False(DranenexUser.VerifyEmail("@mail.test"));
    }

    [Fact]
    public void VerifyPasswoldWantsSixToEighteenOfTheAllowedCharacters()
    {
        // Six and eighteen characters are the two ends accepted; the second string mixes every
        // sign the test allows with letters and digits.
        Assert.True(DranenexUser.VerifyPasswold("abc_12"));
        Assert.True(DranenexUser.VerifyPasswold("@!#$%^&*.~_Aa0123z"));
        // Five characters and nineteen are refused, as are a space and a hyphen, so neither is in
        // the allowed set.
        Assert.False(DranenexUser.VerifyPasswold("abc12"));
        Assert.False(DranenexUser.VerifyPasswold("abcdefghij012345678"));
        Assert.False(DranenexUser.VerifyPasswold("abc 123"));
        Assert.False(DranenexUser.VerifyPasswold("abc-123"));
    }

    [Fact]
    public void ParseSpUserReadsAnArrayOrAQuotedOne()
    {
        new GameRun(startup: false);
        DranenexUser user = new DranenexUser();

        // A JSON array of social users; spUserType is a number in the JSON but is looked up as the
        // string "2".
        user.parseSpUser(JsonMapper.ToObject("{\"s\":[{\"spUserType\":2,\"spUserId\":\"fb-1\",\"spUserName\":\"Hero\"}]}")["s"]);
        Assert.Equal("fb-1", user.getSpUserByType("2").sp_userId);

        // The same kind of list, now as one JSON string with escaped quotes and a name outside
        // ASCII; afterwards type 2 is gone, so each parse replaces the users read before.
        user.parseSpUser(JsonMapper.ToObject("{\"s\":\"[{\\\"spUserType\\\":3,\\\"spUserId\\\":\\\"g-7\\\",\\\"spUserName\\\":\\\"Änn 李\\\"}]\"}")["s"]);
        Assert.Equal("g-7", user.getSpUserByType("3").sp_userId);
        Assert.Equal("Änn 李", user.getSpUserByType("3").sp_username);
        Assert.Null(user.getSpUserByType("2"));
    }
}
