/*
 * Smoke tests: public MVC pages render inside the shared layout, and the separate Web API service
 * on port 44305 answers.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void public_pages_render_in_the_layout()
    {
        var site = new Site();
        Assert.Contains("Register volunteer", site.Get("/"));
        Assert.Contains("Your application description page.", site.Get("/Home/About"));
        Assert.Contains("Your contact page.", site.Get("/Home/Contact"));
        Assert.Contains("Volunteer profile", site.Get("/Home/volunteer_profile"));
    }

    [Fact]
    public void api_answers_jordan()
    {
        // The body is a JSON string, quotes included.
        Assert.Equal("\"jordan\"", new Site("http://localhost:44305").Get("/api/Default"));
    }
}
