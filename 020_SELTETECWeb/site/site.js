// A script that JSCompression serves minified
function siteGreeting(name)
{
    var greeting = "Hola " + name;
    return greeting;
}
