"""Stand-in for ebaumsworld.com, as the eBaumsWorld extension reads it: a video page
(/video/watch/{id}/) with its meta tags and flashvars ('id0' : '{id}'), the player's XML
(/video/player/{id}) naming the media file, the media, and the search (/search/{query}/video)."""
import html, urllib.parse
from server import site, catalogue, reply, xml_reply, media, matching

VIDEOS = catalogue('ebaumsworld')
VIDEOS += [
    {'id': '84012345', 'title': 'Trampoline Backflip Gone Wrong',
     'description': 'The net was not fastened.'},
    {'id': '84012346', 'title': 'Squirrel Raids the Bird Feeder',
     'description': 'Every guard in the yard fails.'},
    {'id': '84012347', 'title': 'Backflip off a Boat',
     'description': 'A clean landing in the lake.'},
]


def page(v):
    e = html.escape
    return reply('<html><head><title>%s - eBaum\'s World</title>\n'
                 '<meta property="og:title" content="%s">\n<meta name="description" content="%s">\n'
                 "</head><body><div id=\"player\"></div><script>var flashvars = {'id0' : '%s', 'autoplay' : 'false'};</script>"
                 '</body></html>' % (e(v['title']), e(v['title']), e(v['description']), v['id']))


def search(query):
    items = ''.join('<li><a href="/video/watch/%s/">%s</a></li>\n' % (v['id'], html.escape(v['title']))
                    for v in matching(VIDEOS, query))
    return reply('<html><body><div id="header"><a href="/video/">Videos</a></div>\n'
                 '<div id="mediaListColumn"><ul>\n%s</ul></div></body></html>' % items)


@site('ebaumsworld.com', 'www.ebaumsworld.com')
def ebaumsworld(req):
    parts = req.path.strip('/').split('/')
    if len(parts) == 3 and parts[0] == 'search' and parts[2] == 'video':
        return search(urllib.parse.unquote(parts[1]))
    for v in VIDEOS:
        if parts == ['video', 'watch', v['id']]:
            return page(v)
        if parts == ['video', 'player', v['id']]:
            return xml_reply('<config><file>http://www.ebaumsworld.com/media/%s.mp4</file>'
                             '<image>http://www.ebaumsworld.com/thumbs/%s.jpg</image></config>' % (v['id'], v['id']))
        if parts == ['media', v['id'] + '.mp4']:
            return media('ebaumsworld-' + v['id'], 'mp4')
    return None
