"""Stand-in for bofunk.com, read by the Bofunk extension: video pages whose meta tags hold the
title, the description and the embed link (content="http://www.bofunk.com/e/{id}"), and the .flv
files on media.bofunk.com that the embed id names. The site has no search."""
import html, re
from server import site, catalogue, reply, media

VIDEOS = catalogue('bofunk')
VIDEOS += [
    {'id': '20417', 'title': 'Skateboarding Goat', 'description': 'A goat rides a skateboard & falls off'},
    {'id': '20533', 'title': 'Office Chair Jousting', 'description': 'Two clerks joust on office chairs'},
]


@site('bofunk.com', 'www.bofunk.com')
def page(req):
    """/video/{id}/{slug}.html, on either host."""
    m = re.match(r'/video/(\d+)(/|$)', req.path)
    v = next((v for v in VIDEOS if m and v['id'] == m.group(1)), None)
    if v:
        return reply('<html><head><title>%s - Bofunk</title>\n<meta name="title" content="%s" />\n'
                     '<meta name="description" content="%s" />\n'
                     '<meta property="og:video" content="http://www.bofunk.com/e/%s" />\n</head>'
                     '<body></body></html>' % (html.escape(v['title']), html.escape(v['title']),
                                               html.escape(v['description']), v['id']))


@site('media.bofunk.com')
def flv(req):
    m = re.match(r'/media/flvs/(\d+)\.flv$', req.path)
    if m and any(v['id'] == m.group(1) for v in VIDEOS):
        return media('bofunk-' + m.group(1), 'flv')
